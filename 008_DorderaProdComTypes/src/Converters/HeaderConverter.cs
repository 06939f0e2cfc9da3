/*
 * Binds IHeader to the Header class when reading JSON.
 */
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Converters
{
  public class HeaderConverter : JsonConverterBase<IHeader, Header>
  {
  }
}

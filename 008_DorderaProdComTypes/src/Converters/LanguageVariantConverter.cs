/*
 * Binds ILanguageVariant to LanguageVariant for JSON reading.
 */
using Dordera.ProdCom.Types.Model.Vswd;

namespace Dordera.ProdCom.Types.Converters
{
  public class LanguageVariantConverter : JsonConverterBase<ILanguageVariant, LanguageVariant>
  {
  }
}

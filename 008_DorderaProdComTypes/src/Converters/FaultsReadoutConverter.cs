/*
 * Reads IFaultsReadout JSON objects as FaultsReadout instances through the shared base.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class FaultsReadoutConverter : JsonConverterBase<IFaultsReadout, FaultsReadout>
  {
  }
}

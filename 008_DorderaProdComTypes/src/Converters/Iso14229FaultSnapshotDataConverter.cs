/*
 * Binds IIso14229FaultSnapshotData to Iso14229FaultSnapshotData for JSON reading.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Converters
{
  public class Iso14229FaultSnapshotDataConverter : JsonConverterBase<IIso14229FaultSnapshotData, Iso14229FaultSnapshotData>
  {
  }
}

/*
 * Maps IOperationReportRequest onto OperationReportRequest when deserializing.
 */
using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters
{
  public class OperationReportRequestConverter : JsonConverterBase<IOperationReportRequest, OperationReportRequest>
  {
  }
}

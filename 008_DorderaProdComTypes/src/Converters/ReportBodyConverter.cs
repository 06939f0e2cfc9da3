using Dordera.ProdCom.Types.Model.Package;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc cref="JsonConverterBase{ITType, TImplementationType}" />
public class ReportBodyConverter : JsonConverterBase<IReportBody, ReportBody>
{
}

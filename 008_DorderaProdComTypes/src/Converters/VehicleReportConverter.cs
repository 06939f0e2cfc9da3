using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class VehicleReportConverter : JsonConverterBase<IVehicleReport, VehicleReport>
{
}

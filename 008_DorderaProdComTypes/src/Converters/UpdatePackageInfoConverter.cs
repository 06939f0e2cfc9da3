using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;

namespace Dordera.ProdCom.Types.Converters;

/// <inheritdoc />
public class UpdatePackageInfoConverter : JsonConverterBase<IUpdatePackageInfo, UpdatePackageInfo>
{
}

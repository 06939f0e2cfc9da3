/*
 * A vehicle report that names a resource and carries an unsigned progress counter. It also serves
 * as an IResponse.
 */
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;

public class VehicleReport : ValueObjectBase<VehicleReport, IVehicleReport, IResponse>, IVehicleReport, IResponse
{
    public string ResourceName { get; set; } = default!;

    public uint Progress { get; set; }
}

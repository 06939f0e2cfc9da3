/*
 * Response that carries the vehicle power state; it is nullable, so a response can leave it out.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IVehiclePowerStateResponse : IResponse
{
    public VehiclePowerState? VehiclePowerState { get; }
}

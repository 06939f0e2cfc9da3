/*
 * Vehicle update response that adds a resource name string to IResponse.
 */
using System;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public interface IVehicleReport : IResponse, IEquatable<IVehicleReport>
    {
        public string ResourceName { get; }
    }
}

/*
 * Response that carries a faults readout alongside the inherited Progress value.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IFaultResponse : IResponse
{
    public IFaultsReadout FaultsReadout { get; }
}

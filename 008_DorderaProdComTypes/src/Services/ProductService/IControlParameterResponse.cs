/*
 * Response that carries a control parameter readout alongside the inherited Progress value.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IControlParameterResponse : IResponse
{
    public IControlParameterReadout ControlParameterReadout { get; }
}

/*
 * Response that carries a parameter readout alongside the inherited Progress value.
 */
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IParameterResponse : IResponse
{
    public IParameterReadout ParameterReadout { get; }
}

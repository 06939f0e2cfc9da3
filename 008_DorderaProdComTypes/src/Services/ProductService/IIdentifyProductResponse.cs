/*
 * Response that carries a product identification readout alongside the inherited Progress value.
 */
using Dordera.ProdCom.Types.Model.Product;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IIdentifyProductResponse : IResponse
{
    public IIdentifyProductReadout IdentifyProductReadout { get; }
}

/*
 * Response that carries one node alongside the inherited Progress value.
 */
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface INodeResponse : IResponse
{
    public INode Node { get; }
}

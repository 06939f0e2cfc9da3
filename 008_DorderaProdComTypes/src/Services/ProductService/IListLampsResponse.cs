/*
 * Response that carries the J1939 lamp states alongside the inherited Progress value.
 */
using Dordera.ProdCom.Types.Model.Fault;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IListLampsResponse : IResponse
{
    public IJ1939Lamps Lamps { get; }
}

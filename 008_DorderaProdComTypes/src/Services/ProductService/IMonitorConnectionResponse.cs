/*
 * Response that carries a connection monitoring readout alongside the inherited Progress value.
 */
using Dordera.ProdCom.Types.Model.Connection;

namespace Dordera.ProdCom.Types.Services.ProductService;

public interface IMonitorConnectionResponse : IResponse
{
    public IMonitorConnectionReadout MonitorConnectionReadout { get; }
}

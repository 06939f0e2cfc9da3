/*
 * Request body naming the process whose running status is asked for.
 */
using Dordera.ProdCom.Types.Model.Device;

namespace GrpcServer.Domain;

internal class GetProcessStatusMessage
{
    public Process Process { get; set; }
}

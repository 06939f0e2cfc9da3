/*
 * Request body naming the process whose path is asked for; the class is tagged with the
 * PackageManager bus name.
 */
using Dordera.ProdCom.Types.Model.Device;
using GrpcServer.MessageBus;

namespace GrpcServer.Domain;

[MessageBus("PackageManager")]
internal class GetProcessPathMessage
{
    public Process Process { get; set; }
}

/*
 * Requests that a process be stopped; tagged PackageManager like the start message.
 */
using Dordera.ProdCom.Types.Model.Device;
using GrpcServer.MessageBus;

namespace GrpcServer.Domain
{
    [MessageBus("PackageManager")]
    class StopProcessMessage
    {
        public Process Process { get; set; }
    }
}

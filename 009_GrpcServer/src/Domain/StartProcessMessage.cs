/*
 * Requests that a process be started with the given arguments.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Device;
using GrpcServer.MessageBus;

namespace GrpcServer.Domain
{
    /// <summary>
    /// Tags this message with the bus name PackageManager.
    /// </summary>
    [MessageBus("PackageManager")]
    class StartProcessMessage
    {
        public Process Process { get; set; }
        public IReadOnlyList<string> Args { get; set; }
    }
}

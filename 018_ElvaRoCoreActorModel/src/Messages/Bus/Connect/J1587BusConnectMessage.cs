using System.Reactive.Linq;
using Akka.Actor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElvaRo.Core.Convert_Logic;
using ElvaRo.Core.Enumerations.ConcurrentQ;
using ElvaRo.Core.Faults.Fault;
using ElvaRo.Core.Interop;
using ElvaRo.Core.Interop.DriverInteraction;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate.Iso15765;
using ProdCom.Iso15765;
using ElvaRo.SharedKernel.Exceptions;
using Serilog;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    /// <summary>
    /// J1587 connect request. The DoIP capability is always false.
    /// </summary>
    internal class J1587BusConnectMessage : BusConnectAdapterMessageBase<IJ1587ConnectionInformation>
    {
        // Komposition
        public J1587BusConnectMessage(
            IAdapter adapter,
            IJ1587ConnectionInformation connectionInformation,
            IActorRef replyTo
            ) : base(adapter, connectionInformation, false, replyTo)
        {
        }
    }
}

/*
 * Request to monitor a connection through an RP1210 adapter, replying to the given actor. Nothing
 * is null-checked, and connection is null when omitted.
 */
using Akka.Actor;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection
{
    internal class BusMonitorConnectionMessage : MessageBase
    {
        public IRp1210Adapter Adapter { get; }

        public IActorRef ReplyTo { get; }

        public IConnection Connection { get; }

        public BusMonitorConnectionMessage(IRp1210Adapter adapter, IActorRef replyTo, IConnection connection = null)
        {
            Adapter = adapter;
            ReplyTo = replyTo;
            Connection = connection;
        }
    }
}

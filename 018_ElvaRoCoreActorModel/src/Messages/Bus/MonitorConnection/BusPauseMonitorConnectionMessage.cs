/*
 * Asks for connection monitoring to pause and names the requester. Requester is not null-checked
 * and has a public setter.
 */
using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection
{
    internal class BusPauseMonitorConnectionMessage : MessageBase
    {
        public IActorRef Requester { get; set; }

        public BusPauseMonitorConnectionMessage(IActorRef requester)
        {
            Requester = requester;
        }
    }
}

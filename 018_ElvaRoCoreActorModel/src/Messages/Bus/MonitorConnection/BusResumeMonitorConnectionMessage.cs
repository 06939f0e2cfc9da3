/*
 * Asks for connection monitoring to resume and names the requester. Requester is not null-checked
 * and has a public setter.
 */
using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection
{
    internal class BusResumeMonitorConnectionMessage : MessageBase
    {
        public IActorRef Requester { get; set; }

        public BusResumeMonitorConnectionMessage(IActorRef requester)
        {
            Requester = requester;
        }
    }
}

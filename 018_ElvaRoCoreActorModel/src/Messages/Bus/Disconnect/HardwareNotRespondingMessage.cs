using Akka.Actor;
using AutoMapper;
using ElvaRo.Core.ActorModel.Commands;
using ElvaRo.Core.Extensions;
using ElvaRo.Core.Interop;
using ElvaRo.Core.Interop.DriverInteraction;
using static ElvaRo.Core.ActorModel.Commands.SetAsyncDetails;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Disconnect
{
    /// <summary>
    /// Carries no data. The type itself is the signal that the hardware stopped responding.
    /// </summary>
    internal class HardwareNotRespondingMessage : MessageBase
    {
        //Composition
        public HardwareNotRespondingMessage() { }
    }
}

/*
 * A message with no fields, created with no arguments; its type alone is the signal.
 */
using Akka.Actor;
using AutoMapper;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Disconnect
{
    internal class HardwareNotRespondingMessage : MessageBase
    {
        //Composition
        public HardwareNotRespondingMessage() { }
    }
}

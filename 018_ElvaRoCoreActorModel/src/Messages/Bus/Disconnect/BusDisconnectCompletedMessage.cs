/*
 * Reply saying that a bus disconnect has finished, carrying only the progress object.
 */
using System;
using Akka.Actor;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Disconnect
{
    internal class BusDisconnectCompletedMessage : CompletedMessage
    {
        //Composition
        public BusDisconnectCompletedMessage(
            Interfaces.IProgress progress
            ) : base(progress)
        {
            
        }
    }
}

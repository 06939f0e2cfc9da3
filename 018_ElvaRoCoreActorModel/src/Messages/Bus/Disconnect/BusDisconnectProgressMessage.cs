/*
 * Intermediate progress update for a bus disconnect. It forwards only the progress object to
 * ProgressMessageBase.
 */
using System;
using Akka.Actor;
using Progress = ElvaRo.Core.ActorModel.Interfaces.IProgress;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Disconnect
{
    internal class BusDisconnectProgressMessage : ProgressMessageBase
    {
        public BusDisconnectProgressMessage(
            Progress progress
            ) : base(progress)
        {
            
        }
    }
}

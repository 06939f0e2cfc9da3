/*
 * Intermediate progress update for a bus connect. It only forwards the progress object to
 * ProgressMessageBase and adds nothing else.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Adapter;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Interfaces.Results;
using Progress = ElvaRo.Core.ActorModel.Interfaces.IProgress;

namespace ElvaRo.Core.ActorModel.Messages.Bus.Connect
{
    internal class BusConnectProgressMessage : ProgressMessageBase
    {
        public BusConnectProgressMessage(
            Progress progress
            ) : base(progress)
        {
            
        }
    }
}

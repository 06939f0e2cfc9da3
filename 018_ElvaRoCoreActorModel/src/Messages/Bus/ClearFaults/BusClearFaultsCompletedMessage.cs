/*
 * Signals that a bus clear-faults operation has finished. It carries only the progress object
 * handed to the CompletedMessage base and adds no fields of its own.
 */
using System;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Adapter;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using Serilog;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults
{
    internal class BusClearFaultsCompletedMessage : CompletedMessage
    {
        public BusClearFaultsCompletedMessage(
            Interfaces.IProgress progress
            ) : base(progress)
        {
            
        }
    }
}

/*
 * Reports intermediate progress of a clear-faults run, optionally carrying one fault-clearing
 * result alongside the progress object.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages.Adapter;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using Serilog;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ClearFaults
{
    internal class BusClearFaultsProgressMessage : ProgressMessageBase
    {
        public IClearFaultResult ClearFaultResult { get; }

        /// <summary>
        /// Leaves ClearFaultResult null, for progress updates that carry no result.
        /// </summary>
        public BusClearFaultsProgressMessage(
            Interfaces.IProgress progress
            ) : base(progress)
        {
            
        }

        public BusClearFaultsProgressMessage(
            Interfaces.IProgress progress,
            IClearFaultResult clearFaultResult
            ) : base(progress)
        {
            ClearFaultResult = clearFaultResult;
        }
    }
}

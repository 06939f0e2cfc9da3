/*
 * Progress message for J1939 fault clearing that pairs the progress, passed to the base, with a
 * clear-fault result; Result stays settable after construction.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ClearFaults
{
    internal class J1939ClearFaultsProgressMessage : ProgressMessageBase
    {
        public IClearFaultResult Result { get; set; }

        public J1939ClearFaultsProgressMessage(
            IProgress progress,
            IClearFaultResult result)
            : base(progress)
        {
            Result = result;
        }
    }
}

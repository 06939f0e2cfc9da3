/*
 * Progress message for J1939 fault listing that adds a read-only J1939 fault result beside the
 * progress held by the base.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;

internal class J1939ListFaultsProgressMessage : ProgressMessageBase
{
    public IJ1939FaultResult Result { get; }

    public J1939ListFaultsProgressMessage(
        IProgress progress,
        IJ1939FaultResult result)
        : base(progress)
    {
        Result = result;
    }
}

/*
 * Progress message for J1587 freeze frame reads whose value is a read-only fault list. The three
 * constructors pass to the base either progress alone, progress with the fault list, or progress
 * with an ExceptionBase error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.SharedKernel.Exceptions;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListFaults;

internal class J1587BusReadFreezeFrameProgressMessage : ProgressMessageBase<IReadOnlyList<IJ1587Fault>>
{
    #region Constructors

    public J1587BusReadFreezeFrameProgressMessage(IProgress progressAggregate)
        : base(progressAggregate)
    {
    }
    public J1587BusReadFreezeFrameProgressMessage(IProgress progressAggregate, IReadOnlyList<IJ1587Fault> value)
        : base(progressAggregate, value)
    {
    }
    public J1587BusReadFreezeFrameProgressMessage(IProgress progressAggregate, ExceptionBase error)
        : base(progressAggregate, error)
    {
    }

    #endregion
}

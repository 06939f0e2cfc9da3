/*
 * Progress message whose payload is the list of J1587 faults read with their freeze frames. There
 * are three constructors: progress only, progress with the fault list, or progress with an
 * ExceptionBase error. Each of them passes its arguments straight to ProgressMessageBase.
 */
using System;
using System.Collections.Generic;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListFaults;

internal class J1587NodeReadFreezeFrameProgressMessage : ProgressMessageBase<IReadOnlyList<IJ1587Fault>>
{
	public J1587NodeReadFreezeFrameProgressMessage(IProgress progressAggregate) : base(progressAggregate)
	{

	}

	public J1587NodeReadFreezeFrameProgressMessage(IProgress progressAggregate, IReadOnlyList<IJ1587Fault> value) : base(progressAggregate, value)
	{

	}

	public J1587NodeReadFreezeFrameProgressMessage(IProgress progressAggregate, ExceptionBase error) : base(progressAggregate, error)
	{
	}
}

/*
 * Progress message that carries one fault result per report. Its three constructors take progress
 * alone, progress with an IFaultResult, or progress with an ExceptionBase error. Each forwards its
 * arguments to ProgressMessageBase.
 */
using System;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListFaults;

internal class NodeListFaultsProgressMessage : ProgressMessageBase<IFaultResult>
{
	public NodeListFaultsProgressMessage(IProgress progressAggregate) : base(progressAggregate)
	{

	}


	public NodeListFaultsProgressMessage(IProgress progressAggregate, IFaultResult value) : base(progressAggregate, value)
	{

	}

	public NodeListFaultsProgressMessage(IProgress progressAggregate, ExceptionBase error) : base(progressAggregate, error)
	{

	}
}

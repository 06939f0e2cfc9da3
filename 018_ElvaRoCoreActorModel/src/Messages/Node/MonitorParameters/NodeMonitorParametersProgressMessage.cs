/*
 * Progress message carrying one IMonitorParametersResult per report. Its constructors take
 * progress alone, progress with a result, or progress with an ExceptionBase error. Each passes
 * straight to ProgressMessageBase.
 */
using System;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;

internal class NodeMonitorParametersProgressMessage : ProgressMessageBase<IMonitorParametersResult>
{
	public NodeMonitorParametersProgressMessage(IProgress progress) : base(progress)
	{

	}

	public NodeMonitorParametersProgressMessage(IProgress progress, IMonitorParametersResult value) : base(progress, value)
	{

	}

	public NodeMonitorParametersProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
	{

	}
}

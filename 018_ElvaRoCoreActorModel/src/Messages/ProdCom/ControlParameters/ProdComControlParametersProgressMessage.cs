using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using System;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ControlParameters;

/// <summary>
/// Progress message carrying one IControlParametersResult per report. It has three forwarding
/// constructors: progress, progress with a result, and progress with an ExceptionBase error.
/// </summary>
internal class ProdComControlParametersProgressMessage : ProgressMessageBase<IControlParametersResult>
{
	public ProdComControlParametersProgressMessage(IProgress progress) : base(progress)
	{

	}


	public ProdComControlParametersProgressMessage(IProgress progress, IControlParametersResult value) : base(progress, value)
	{

	}

	public ProdComControlParametersProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
	{

	}
}

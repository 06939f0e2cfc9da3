/*
 * Progress message carrying one IConnectResult per report. Its constructors take progress,
 * progress with a result, or progress with an ExceptionBase error, and forward all of them to
 * ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;
using System;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Connect;

internal class ProdComConnectProgressMessage : ProgressMessageBase<IConnectResult>
{
	public ProdComConnectProgressMessage(IProgress progress) : base(progress)
	{

	}

	public ProdComConnectProgressMessage(IProgress progress, IConnectResult value) : base(progress, value)
	{

	}

	public ProdComConnectProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
	{

	}
}

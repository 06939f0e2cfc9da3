/*
 * Progress message for disconnecting that uses the non-generic ProgressMessageBase, so it has no
 * result value. It carries progress alone or progress with an ExceptionBase error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

using System;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;

internal class ProdComDisconnectProgressMessage : ProgressMessageBase
{
	public ProdComDisconnectProgressMessage(IProgress progress) : base(progress)
	{

	}

	public ProdComDisconnectProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
	{

	}
}

/*
 * Disconnect request whose only content is the IDisconnectResult observer passed to the base
 * class.
 */
using System;

using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;

internal class DisconnectMessage : RequestMessageBase<IDisconnectResult>
{
	public DisconnectMessage(IObserver<IDisconnectResult> observer) : base(observer)
	{

	}
}

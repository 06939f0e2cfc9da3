/*
 * Tells the listed adapter actors to disconnect. A null actor list throws. The observer is
 * optional, so Observer may be null and a receiver has to allow for no one being notified.
 */
using System;
using System.Collections.Generic;

using Akka.Actor;

using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Disconnect;

internal class ProdComDisconnectMessage : MessageBase
{
	public ProdComDisconnectMessage(IReadOnlyList<IActorRef> adapterActors, IObserver<IDisconnectResult>? observer = null)
	{
		ArgumentNullException.ThrowIfNull(adapterActors);
		Observer = observer;

		AdapterActors = adapterActors;
	}

	public IObserver<IDisconnectResult>? Observer { get; }

	public IReadOnlyList<IActorRef> AdapterActors { get; }
}

/*
 * Completion message for connecting. Besides the progress object, it carries the adapter actors
 * that took part in the connection.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Connect;

internal class ProdComConnectCompletedMessage : CompletedMessage
{
	public ProdComConnectCompletedMessage(IProgress progress, IReadOnlyList<IActorRef> AdapterActors) : base(progress)
	{
		// The parameter has the same name as the property, so this. is needed to assign the
		// property rather than the parameter.
		this.AdapterActors = AdapterActors;
	}

	public IReadOnlyList<IActorRef> AdapterActors { get; }
}

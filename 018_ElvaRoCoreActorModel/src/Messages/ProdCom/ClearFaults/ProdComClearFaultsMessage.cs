/*
 * Request to clear faults on the listed node ids through the given adapter actors. Results go to
 * the observer that the constructor passes to ExecutorMessageBase. A null adapter actor list
 * throws. A null node id list becomes an empty list, and FaultIdentifiers keeps null when none are
 * passed. The adapter list is stored as the same IList reference, so later changes to that list
 * are visible through the message.
 */
using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ClearFaults;

internal class ProdComClearFaultsMessage : ExecutorMessageBase<IClearFaultResult>
{
	public IList<IActorRef> AdapterActors { get; }
	public IProductInformation ProductInformation { get; }
	public IReadOnlyList<INodeId> NodeIds { get; }
	public IReadOnlyList<IFaultIdentifier>? FaultIdentifiers { get; }

	public ProdComClearFaultsMessage(IObserver<IClearFaultResult> observer,
		IReadOnlyList<IFaultIdentifier>? faultIdentifiers,
		IReadOnlyList<INodeId>? nodeIds,
		IList<IActorRef> adapterActors,
		IProductInformation productInformation) : base(observer)
	{
		ArgumentNullException.ThrowIfNull(adapterActors);
		NodeIds = nodeIds ?? new List<INodeId>();
		AdapterActors = adapterActors;
		ProductInformation = productInformation;
		FaultIdentifiers = faultIdentifiers;
	}
}

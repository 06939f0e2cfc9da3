/*
 * Request to clear faults whose results go to an IObserver of IClearFaultResult held by the base
 * class. A null node list becomes an empty list, so Nodes is never null. A null fault-identifier
 * list stays null.
 */
using System;
using System.Collections.Generic;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ClearFaults;

internal class ClearFaultsMessage : RequestMessageBase<IClearFaultResult>
{
	public ClearFaultsMessage(IObserver<IClearFaultResult> observer,
		IReadOnlyList<IFaultIdentifier>? faultIdentifiers,
		IReadOnlyList<INodeId>? nodes) : base(observer)
	{
		Nodes = nodes ?? new List<INodeId>();
		FaultIdentifiers = faultIdentifiers;
	}

	public IReadOnlyList<INodeId> Nodes { get; }
	public IReadOnlyList<IFaultIdentifier>? FaultIdentifiers { get; }
}

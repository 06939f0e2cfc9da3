/*
 * Connection message for actors, pairing each adapter with the actor reference that serves it.
 * Unlike the request-based messages, it keeps the observer in its own Observer property. Both
 * observer and adapters throw on null. The remaining settings default to null and are copied as
 * given.
 */
using System;
using System.Collections.Generic;

using Akka.Actor;

using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Connect;

internal class ProdComConnectMessage : MessageBase
{
	public ProdComConnectMessage(IObserver<IConnectResult> observer,
		IReadOnlyList<KeyValuePair<IActorRef, IAdapter>> adapters,
		IReadOnlyList<IConnectionInformation>? connectionInformations = null,
		IChassisIdentifier? chassisIdentifier = null,
		InternetConnectivityType? internetConnectivity = null,
		string? userLanguage = null)
	{
		ArgumentNullException.ThrowIfNull(observer);
		ArgumentNullException.ThrowIfNull(adapters);
		Observer = observer;

		Adapters = adapters;
		ConnectionInformations = connectionInformations;
		ChassisIdentifier = chassisIdentifier;
		InternetConnectivity = internetConnectivity;
		UserLanguage = userLanguage;
	}

	public IObserver<IConnectResult> Observer { get; }
	/// <summary>
	/// Each entry pairs an actor reference (the key) with its adapter (the value). Duplicate keys
	/// are not checked.
	/// </summary>
	public IReadOnlyList<KeyValuePair<IActorRef, IAdapter>> Adapters { get; }
	public IReadOnlyList<IConnectionInformation>? ConnectionInformations { get; }
	public IChassisIdentifier? ChassisIdentifier { get; }
	public InternetConnectivityType? InternetConnectivity { get; }
	public string? UserLanguage { get; }
}

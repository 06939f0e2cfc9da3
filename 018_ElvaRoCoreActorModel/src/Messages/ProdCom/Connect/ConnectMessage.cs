/*
 * Connection request for the given adapters, reporting IConnectResult to the observer held by the
 * base class. Only adapters is required and null-checked. The connection informations, chassis
 * identifier, internet connectivity type and user language default to null and are stored as
 * passed.
 */
using System;
using System.Collections.Generic;

using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.Connect;

internal class ConnectMessage : RequestMessageBase<IConnectResult>
{
    public ConnectMessage(IObserver<IConnectResult> observer,
        IReadOnlyList<IAdapter> adapters,
        IReadOnlyList<IConnectionInformation>? connectionInformations = null,
        IChassisIdentifier? chassisIdentifier = null,
        InternetConnectivityType? internetConnectivity = null,
        string? userLanguage = null) : base(observer)
	{
		ArgumentNullException.ThrowIfNull(adapters);
		Adapters = adapters;
		ConnectionInformations = connectionInformations;
		ChassisIdentifier = chassisIdentifier;
		InternetConnectivity = internetConnectivity;
		UserLanguage = userLanguage;
	}

	public IReadOnlyList<IAdapter> Adapters { get; }
	public IReadOnlyList<IConnectionInformation>? ConnectionInformations { get; }
	public IChassisIdentifier? ChassisIdentifier { get; }
	public InternetConnectivityType? InternetConnectivity { get; }
	public string? UserLanguage { get; }
}

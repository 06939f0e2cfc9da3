/*
 * Request to apply control parameter inputs for a partner and product, with the actor that
 * receives the reply and optional bus actors keyed by connection information.
 */
using Akka.Actor;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ControlParameters;

internal class AdapterControlParametersMessage : MessageBase
{
    public AdapterControlParametersMessage(IActorRef replyTo, string partnerId, IProductInformation productInformation, IReadOnlyList<IControlParameterInput> controlParameterInputs, IReadOnlyDictionary<IConnectionInformation, IActorRef> busActors = null)
    {
        // Each of these four arguments throws ArgumentNullException when null, before any property
        // is set; only null is caught, so an empty partner id or an empty input list passes, and
        // the bus actor dictionary alone may stay null.
        ArgumentNullException.ThrowIfNull(replyTo);
        ArgumentNullException.ThrowIfNull(partnerId);
        ArgumentNullException.ThrowIfNull(productInformation);
        ArgumentNullException.ThrowIfNull(controlParameterInputs);
        ReplyTo = replyTo;
        PartnerId = partnerId;
        ProductInformation = productInformation;
        ControlParameterInputs = controlParameterInputs;
        BusActors = busActors;
    }

    public IActorRef ReplyTo { get; }
    public string PartnerId { get; }
    public IProductInformation ProductInformation { get; }
    public IReadOnlyList<IControlParameterInput> ControlParameterInputs { get; }
    public IReadOnlyDictionary<IConnectionInformation, IActorRef> BusActors { get; }
}

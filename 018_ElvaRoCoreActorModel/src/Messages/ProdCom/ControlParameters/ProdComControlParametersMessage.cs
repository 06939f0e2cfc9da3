/*
 * Request to control parameters through a set of adapter actors. It carries the product
 * information, the partner id and the control inputs, and passes the result observer to
 * ExecutorMessageBase. The product information, partner id and inputs throw on null. The adapter
 * actor list is stored as given, without a check.
 */
using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ControlParameters;

internal class ProdComControlParametersMessage : ExecutorMessageBase<IControlParametersResult>
{
	public ProdComControlParametersMessage(IObserver<IControlParametersResult> observer,
		IProductInformation productInformation,
		IReadOnlyList<IActorRef> adapterActors,
		string partnerId,
		IReadOnlyList<IControlParameterInput> controlParameterInputs) : base(observer)
	{
		ArgumentNullException.ThrowIfNull(productInformation);
		ArgumentNullException.ThrowIfNull(partnerId);
		ArgumentNullException.ThrowIfNull(controlParameterInputs);

		ProductInformation = productInformation;
		AdapterActors = adapterActors;
		PartnerId = partnerId;
		ControlParameterInputs = controlParameterInputs;
	}

	public IProductInformation ProductInformation { get; }
	public IReadOnlyList<IActorRef> AdapterActors { get; }
	public string PartnerId { get; }
	public IReadOnlyList<IControlParameterInput> ControlParameterInputs { get; }
}

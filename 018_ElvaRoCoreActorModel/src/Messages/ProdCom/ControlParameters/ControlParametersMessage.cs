/*
 * Request to control parameters for a partner id, reporting IControlParametersResult to the
 * observer held by the base class. Both partnerId and the list of control inputs throw on null. An
 * empty list is accepted.
 */
using System;
using System.Collections.Generic;
using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ControlParameters;

internal class ControlParametersMessage : RequestMessageBase<IControlParametersResult>
{
	public ControlParametersMessage(IObserver<IControlParametersResult> observer,
		string partnerId,
		IReadOnlyList<IControlParameterInput> controlParameterInputs) : base(observer)
	{
		ArgumentNullException.ThrowIfNull(partnerId);
		ArgumentNullException.ThrowIfNull(controlParameterInputs);

		PartnerId = partnerId;
		ControlParameterInputs = controlParameterInputs;
	}

	public string PartnerId { get; }
	public IReadOnlyList<IControlParameterInput> ControlParameterInputs { get; }
}

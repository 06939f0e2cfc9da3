/*
 * Progress message carrying an IListParametersResult, optionally together with an
 * IParameterResults in WrappedValue. The three-argument constructor is the only one that sets
 * WrappedValue. The other constructors forward to ProgressMessageBase and leave it null.
 */
using System;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Node.ListParameters;

internal class NodeListParametersProgressMessage : ProgressMessageBase<IListParametersResult>
{
	internal IParameterResults? WrappedValue { get; }

	public NodeListParametersProgressMessage(IProgress progress) : base(progress)
	{

	}


	/// <summary>
	/// C# prefers this overload over the one with the optional wrappedValue when a call passes
	/// exactly (progress, value). WrappedValue then stays null.
	/// </summary>
	public NodeListParametersProgressMessage(IProgress progress, IListParametersResult value) : base(progress, value)
	{

	}

	public NodeListParametersProgressMessage(IProgress progressAggregate, ExceptionBase error) : base(progressAggregate, error)
	{

	}

	public NodeListParametersProgressMessage(IProgress progress, IListParametersResult value, IParameterResults? wrappedValue = null) : base(progress, value)
	{
		WrappedValue = wrappedValue;
	}
}

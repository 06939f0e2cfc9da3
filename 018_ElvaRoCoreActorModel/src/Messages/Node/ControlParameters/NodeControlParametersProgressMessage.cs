/*
 * Progress report for a node control-parameters operation, typed on IControlParametersResult. Its
 * overloads pass the base progress alone, progress with a result, or progress with an error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Node.ControlParameters;

internal class NodeControlParametersProgressMessage : ProgressMessageBase<IControlParametersResult>
{
  public NodeControlParametersProgressMessage(IProgress progressAggregate)
    : base(progressAggregate)
  { }

  public NodeControlParametersProgressMessage(IProgress progressAggregate, IControlParametersResult value)
    : base(progressAggregate, value)
  { }

  public NodeControlParametersProgressMessage(IProgress progressAggregate, ExceptionBase error)
    : base(progressAggregate, error)
  { }
}

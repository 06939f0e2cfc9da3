/*
 * Progress report for a bus parameter write, typed on IWriteParametersResult. Its three overloads
 * give the base progress alone, progress with a result, or progress with an error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;

internal class BusWriteParametersProgressMessage : ProgressMessageBase<IWriteParametersResult>
{
  public BusWriteParametersProgressMessage(IProgress progressAggregate)
    : base(progressAggregate)
  {
  }

  public BusWriteParametersProgressMessage(IProgress progressAggregate, IWriteParametersResult value)
    : base(progressAggregate, value)
  {
  }

  public BusWriteParametersProgressMessage(IProgress progressAggregate, ExceptionBase error)
    : base(progressAggregate, error)
  {
  }
}

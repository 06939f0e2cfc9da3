/*
 * Progress report for a child parameter write, typed on IWriteParametersResult. Its overloads
 * cover progress alone, progress with a result, and progress with an error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;

internal class BusChildWriteParametersProgressMessage : ProgressMessageBase<IWriteParametersResult>
{
  public BusChildWriteParametersProgressMessage(IProgress progress)
    : base(progress)
  {
  }

  public BusChildWriteParametersProgressMessage(IProgress progress, IWriteParametersResult value)
    : base(progress, value)
  {
  }

  public BusChildWriteParametersProgressMessage(IProgress progress, ExceptionBase error)
    : base(progress, error)
  {
  }
}

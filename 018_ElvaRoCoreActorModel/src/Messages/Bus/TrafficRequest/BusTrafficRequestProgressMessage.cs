/*
 * Progress report for a bus traffic request. It can carry an ITrafficRequestResult and an optional
 * error, and the error is passed on to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.TrafficRequest;

internal class BusTrafficRequestProgressMessage : ProgressMessageBase
{
  public BusTrafficRequestProgressMessage(IProgress progress, ITrafficRequestResult result, ExceptionBase error = null)
    : base(progress, error)
  {
    Result = result;
  }

  /// <summary>
  /// This overload leaves Result null. A call with only a progress binds here, because the other
  /// overload requires a result.
  /// </summary>
  public BusTrafficRequestProgressMessage(IProgress progress, ExceptionBase error = null)
    : base(progress, error)
  {
  }

  public ITrafficRequestResult Result { get; }
}

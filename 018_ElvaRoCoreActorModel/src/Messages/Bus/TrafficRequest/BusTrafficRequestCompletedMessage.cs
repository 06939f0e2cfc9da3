/*
 * Completion message for a bus traffic request; it passes its progress unchanged to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.TrafficRequest;

internal class BusTrafficRequestCompletedMessage : CompletedMessage
{
  public BusTrafficRequestCompletedMessage(IProgress progress)
    : base(progress)
  {
  }
}

/*
 * Completion message for a bus parameter write; it forwards its progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;

internal class BusWriteParametersCompletedMessage : CompletedMessage
{
  public BusWriteParametersCompletedMessage(IProgress progress)
    : base(progress)
  {
  }
}

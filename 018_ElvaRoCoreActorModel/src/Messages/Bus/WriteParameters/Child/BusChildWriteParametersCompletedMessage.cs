/*
 * Completion message for a child parameter write; it forwards its progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters.Child;

internal class BusChildWriteParametersCompletedMessage : CompletedMessage
{
  public BusChildWriteParametersCompletedMessage(IProgress progress)
    : base(progress)
  {
  }
}

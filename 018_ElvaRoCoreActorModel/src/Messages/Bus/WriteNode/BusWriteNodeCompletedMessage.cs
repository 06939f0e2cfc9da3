/*
 * Completion message for a bus node write; it forwards its progress to CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.WriteNode;

internal class BusWriteNodeCompletedMessage : CompletedMessage
{
  public BusWriteNodeCompletedMessage(IProgress progress)
    : base(progress)
  {
  }
}

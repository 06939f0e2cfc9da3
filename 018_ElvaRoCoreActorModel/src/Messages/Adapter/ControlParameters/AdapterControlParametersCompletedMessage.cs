/*
 * Completion message for a control parameters run; it only passes the progress to
 * CompletedMessage.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.ControlParameters;

internal class AdapterControlParametersCompletedMessage : CompletedMessage
{
    public AdapterControlParametersCompletedMessage(IProgress progress) : base(progress)
    {
    }
}

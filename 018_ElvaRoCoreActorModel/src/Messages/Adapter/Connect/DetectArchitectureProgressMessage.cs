/*
 * Progress update for architecture detection; it only passes the progress to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class DetectArchitectureProgressMessage : ProgressMessageBase
{
    public DetectArchitectureProgressMessage(IProgress progress) : base(progress)
    {
    }
}

/*
 * Progress update for connection selection; it only passes the progress to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class SelectConnectionProgressMessage : ProgressMessageBase
{
    public SelectConnectionProgressMessage(IProgress progress) : base(progress)
    {
    }
}

/*
 * Progress update for creating connections; it only passes the progress to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class CreateConnectionsProgressMessage : ProgressMessageBase
{
    public CreateConnectionsProgressMessage(IProgress progress) : base(progress)
    {
    }
}

/*
 * Progress message for J1939 node listing that adds a read-only node list result beside the
 * progress held by the base.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListNodes;

internal class J1939ListNodesProgressMessage : ProgressMessageBase
{
    public IListNodesResult Result { get; }

    public J1939ListNodesProgressMessage(
        IProgress progress,
        IListNodesResult result)
        : base(progress)
    {
        Result = result;
    }
}

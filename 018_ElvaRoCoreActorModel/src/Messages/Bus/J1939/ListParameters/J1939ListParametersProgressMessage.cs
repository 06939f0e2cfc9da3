/*
 * Progress message for J1939 parameter listing that adds a read-only parameter list result beside
 * the progress held by the base.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;

internal class J1939ListParametersProgressMessage : ProgressMessageBase
{
    public IListParametersResult Result { get; }

    public J1939ListParametersProgressMessage(
        IProgress progress,
        IListParametersResult result)
        : base(progress)
    {
        Result = result;
    }
}

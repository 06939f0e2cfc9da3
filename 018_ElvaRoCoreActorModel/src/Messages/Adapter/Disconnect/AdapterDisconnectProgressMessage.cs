/*
 * Progress update for an adapter disconnect; one constructor passes only the progress, the other
 * also hands an ExceptionBase error to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Disconnect;

internal class AdapterDisconnectProgressMessage : ProgressMessageBase
{
    public AdapterDisconnectProgressMessage(IProgress progress) : base(progress)
    {
    }

    public AdapterDisconnectProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
    {
    }
}

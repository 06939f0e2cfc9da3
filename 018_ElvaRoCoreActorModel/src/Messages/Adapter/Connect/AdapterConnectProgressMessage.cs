/*
 * Progress update for an adapter connect; one constructor passes only the progress, the other also
 * hands an ExceptionBase error to ProgressMessageBase.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.Connect;

internal class AdapterConnectProgressMessage : ProgressMessageBase
{
    public AdapterConnectProgressMessage(IProgress progress) : base(progress)
    {
    }

    public AdapterConnectProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error)
    {
    }
}

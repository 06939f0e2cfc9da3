using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.ReadProductPowerState;

/// <summary>
/// Reports progress of a power-state read in three shapes, each passed straight to
/// ProgressMessageBase: progress alone, progress with an IListParametersResult value, or progress
/// with an ExceptionBase error.
/// </summary>
internal class ProdComReadProductPowerStateProgressMessage : ProgressMessageBase<IListParametersResult>
{
    public ProdComReadProductPowerStateProgressMessage(
        IProgress progress) : base(progress)
    {
    }

    public ProdComReadProductPowerStateProgressMessage(
        IProgress progress,
        IListParametersResult value) : base(progress, value)
    {
    }

    public ProdComReadProductPowerStateProgressMessage(
        IProgress progress,
        ExceptionBase error) : base(progress, error)
    {
    }
}

/*
 * Progress update for a parameter write, built from progress alone, from progress plus a result,
 * or from progress plus an error; the base class takes a clone of the progress.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.WriteParameters
{
    internal class ProdComWriteParametersProgressMessage : ProgressMessageBase<IWriteParametersResult>
    {
        public ProdComWriteParametersProgressMessage(IProgress progress)
            : base(progress)
        {
        }

        public ProdComWriteParametersProgressMessage(IProgress progress, IWriteParametersResult value)
            : base(progress, value)
        {
        }

        public ProdComWriteParametersProgressMessage(IProgress progress, ExceptionBase error)
            : base(progress, error)
        {
        }
    }
}

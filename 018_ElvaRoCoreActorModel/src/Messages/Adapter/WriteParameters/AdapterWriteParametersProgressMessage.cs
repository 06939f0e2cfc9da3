/*
 * Progress report for writing parameters, typed to IWriteParametersResult. It can carry bare
 * progress, progress with a result value, or progress with an ExceptionBase error, each forwarded
 * unchanged to the base.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Adapter.WriteParameters
{
    internal class AdapterWriteParametersProgressMessage : ProgressMessageBase<IWriteParametersResult>
    {
        public AdapterWriteParametersProgressMessage(IProgress progressAggregate) : base(progressAggregate) { }
        public AdapterWriteParametersProgressMessage(IProgress progress, IWriteParametersResult value) : base(progress, value) { }
        public AdapterWriteParametersProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error) { }
    }
}

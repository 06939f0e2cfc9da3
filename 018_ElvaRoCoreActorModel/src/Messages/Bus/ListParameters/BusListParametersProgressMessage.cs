/*
 * Progress message for parameter listing, typed on IListParametersResult. Besides the result
 * value, it can carry an IParameterResults in WrappedValue.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListParameters
{
    internal class BusListParametersProgressMessage : ProgressMessageBase<IListParametersResult>
    {
        internal IParameterResults WrappedValue { get; }

        public BusListParametersProgressMessage(IProgress progress) : base(progress) { }

        /// <summary>
        /// Only this constructor sets WrappedValue, and even here it is optional. The progress-only
        /// and error constructors leave it null.
        /// </summary>
        public BusListParametersProgressMessage(IProgress progress, IListParametersResult value, IParameterResults wrappedValue = null)
            : base(progress, value) => WrappedValue = wrappedValue;

        public BusListParametersProgressMessage(IProgress progressAggregate, ExceptionBase error)
            : base(progressAggregate, error) { }
    }
}

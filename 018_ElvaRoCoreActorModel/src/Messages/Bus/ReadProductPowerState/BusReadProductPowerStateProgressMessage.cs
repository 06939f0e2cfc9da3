/*
 * Progress message for reading the product power state, typed on IProductPowerStateResult. It has
 * constructors for progress alone, progress with a result value, or progress with an ExceptionBase
 * error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ReadProductPowerState
{
    internal class BusReadProductPowerStateProgressMessage : ProgressMessageBase<IProductPowerStateResult>
    {
        public BusReadProductPowerStateProgressMessage(IProgress progress) : base(progress) { }

        public BusReadProductPowerStateProgressMessage(
            IProgress progress,
            IProductPowerStateResult value) : base(progress, value) { }

        public BusReadProductPowerStateProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error) { }
    }
}

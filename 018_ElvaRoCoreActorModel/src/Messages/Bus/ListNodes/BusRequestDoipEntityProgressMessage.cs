/*
 * Progress message for a DoIP entity request, typed on IDoipEntityResult, with constructors for
 * progress alone, progress with a result, or progress with an ExceptionBase error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal class BusRequestDoipEntityProgressMessage : ProgressMessageBase<IDoipEntityResult>
    {
        public BusRequestDoipEntityProgressMessage(IProgress progress) : base(progress) { }

        public BusRequestDoipEntityProgressMessage(IProgress progress, IDoipEntityResult value)
            : base(progress, value) { }

        public BusRequestDoipEntityProgressMessage(IProgress progress, ExceptionBase error) : base(progress, error) { }
    }
}

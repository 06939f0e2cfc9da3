/*
 * Progress message for node listing, typed on IListNodesResult, that forwards to
 * ProgressMessageBase in one of three forms: progress alone, progress with a result value, or
 * progress with an ExceptionBase error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.ListNodes
{
    internal class BusListNodesProgressMessage : ProgressMessageBase<IListNodesResult>
    {
        public BusListNodesProgressMessage(IProgress progressAggregate) : base(progressAggregate) { }

        public BusListNodesProgressMessage(IProgress progressAggregate, IListNodesResult value) : base(progressAggregate, value) { }

        public BusListNodesProgressMessage(IProgress progressAggregate, ExceptionBase error) : base(progressAggregate, error) { }
    }
}

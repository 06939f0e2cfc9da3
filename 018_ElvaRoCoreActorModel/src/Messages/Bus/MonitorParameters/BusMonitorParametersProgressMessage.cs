/*
 * Progress message for parameter monitoring, typed on IMonitorParametersResult. It has
 * constructors for progress alone, progress with a result value, or progress with an ExceptionBase
 * error.
 */
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters
{
    internal class BusMonitorParametersProgressMessage : ProgressMessageBase<IMonitorParametersResult>
    {
        public BusMonitorParametersProgressMessage(IProgress progressAggregate) : base(progressAggregate) { }

        public BusMonitorParametersProgressMessage(IProgress progressAggregate, IMonitorParametersResult value)
            : base(progressAggregate, value) { }

        public BusMonitorParametersProgressMessage(IProgress progressAggregate, ExceptionBase error)
            : base(progressAggregate, error) { }
    }
}

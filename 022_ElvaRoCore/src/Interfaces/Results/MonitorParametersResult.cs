/*
 * Reports one monitored parameter, or null, with progress and an optional error; every property is
 * settable.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class MonitorParametersResult : IMonitorParametersResult
    {
        public IParameter? Parameter { get; set; }

        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}

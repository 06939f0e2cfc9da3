using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;

namespace Torronix.ApciPlus.Architecture.Entities
{
    /// <summary>
    /// Defines a stream of parameter <see cref="MonitorSample"/> instances.
    /// </summary>
    public interface IParameterHistory : IEnumerable<MonitorSample>
    {
        /// <summary>
        /// Zero based access to the recorded samples, in recording order.
        /// </summary>
        MonitorSample this[int index] { get; }

        /// <summary>
        /// Number of recorded samples, including those whose value did not change.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets info about the monitored parameter
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// Gets the recorded samples for which the value attribute has changed
        /// </summary>
        List<MonitorSample> ChangedValues { get; }

        /// <summary>
        /// Gets the most recent monitor sample for which the value changed
        /// </summary>
        MonitorSample? LatestChange { get; }

        /// <summary>
        /// Gets the most recent monitor sample for which the parameter monitor resulted OK
        /// </summary>
        MonitorSample? MostRecentOkSample { get; }

        /// <summary>
        /// Gets a DateTime that represents the start of the monitor session
        /// </summary>
        DateTime GetStartTime();
    }
}

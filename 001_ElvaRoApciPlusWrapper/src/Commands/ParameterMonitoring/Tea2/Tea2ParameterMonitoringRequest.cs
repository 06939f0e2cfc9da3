/*
 * Holds the settings for monitoring Tea2 parameter values on one node: connection, priority, the
 * minimum time between requests, the monitoring interval, two progress-reporting flags and the
 * list of parameters to watch. It has no logic, and its handler converts it through the mapper.
 */
using ElvaRo.ApciPlusWrapper.Domain;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;

public class Tea2ParameterMonitoringRequest : IRequest<ITea2ParameterMonitoringResponse>
{
    /// <inheritdoc />
    public IConnection? Connection { get; set; }

    /// <inheritdoc />
    public int Priority { get; set; }

    /// <inheritdoc />
    public uint MinimumTimeBetweenRequests { get; set; }

    /// <inheritdoc />
    public uint MonitoringInterval { get; set; }

    /// <inheritdoc />
    public ITea2Node? Node { get; set; }

    /// <inheritdoc />
    public bool AlwaysReportProgress { get; set; }

    /// <inheritdoc />
    public bool ReportCompleteHistoryOnCompletion { get; set; }

    /// <inheritdoc />
    public List<IParameter>? Parameters { get; set; }
}

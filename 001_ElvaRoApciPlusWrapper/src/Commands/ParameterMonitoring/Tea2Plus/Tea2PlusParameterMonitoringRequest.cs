/*
 * Holds the settings for monitoring Tea2Plus parameter values. It has the same connection, timing,
 * node, reporting flags and parameter list as the Tea2 request, plus a security data source and a
 * fingerprint.
 */
using ElvaRo.ApciPlusWrapper.Domain;

using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;

public class Tea2PlusParameterMonitoringRequest : IRequest<ITea2PlusParameterMonitoringResponse>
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
    public ITea2PlusNode? Node { get; set; }

    /// <inheritdoc />
    public bool AlwaysReportProgress { get; set; }

    /// <inheritdoc />
    public bool ReportCompleteHistoryOnCompletion { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<IParameter>? Parameters { get; set; }

    /// <summary>
    /// Non-nullable in its declared type, unlike the members above, although nothing in this class
    /// gives it a value.
    /// </summary>
    public IDataSource SecurityDataSource { get; set; }

    public IFingerprint Fingerprint { get; set; }
}

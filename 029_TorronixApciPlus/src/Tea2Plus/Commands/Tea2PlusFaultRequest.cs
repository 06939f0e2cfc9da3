/*
 * Requests the full fault list from a node over an ISO 14229 connection, using settings held on
 * the executable inherited from the base class. The constructors install PrivateExecute as that
 * executable's execute delegate, so the base run calls back here to build and drive a
 * FaultRequestTask. That task gets the properties, filter, data sources, priority and hash lookup.
 * ExecuteAsync validates, logs the settings and starts the base run under a token that cancels
 * either when the caller asks or when the command is disposed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands;

public class Tea2PlusFaultRequest : Tea2PlusFaultRequestBase, ICommand, IDisposable
{
    private static BothLogs log = new(new DoubleLog(typeof(Tea2PlusFaultRequest)));

    private bool _disposed = false;
    private readonly CancellationTokenSource _internalCts = new();

    public Tea2PlusFaultRequest()
    {
        // Both constructors install PrivateExecute as the work the base executable runs.
        executable.execute = PrivateExecute;
    }

    public Tea2PlusFaultRequest(IConnection connection) : base(connection)
    {
        executable.execute = PrivateExecute;
    }

    public override string ToString()
    {
        if (Connection != null)
        {
            return $"Tea2PlusFaultRequest [{Connection}]";
        }
        return "Tea2PlusFaultRequest";
    }

    /// <summary>
    /// Do not call this after Dispose: reading the disposed internal token throws
    /// ObjectDisposedException before the try, so that call is neither validated nor logged. Each
    /// call gets its own linked source. A continuation disposes it once the run ends in any state,
    /// or it is disposed at once if validation or logging throws.
    /// </summary>
    public override Task<IFaultResults> ExecuteAsync(IProgress<FaultRequestProgress> progress, CancellationToken cancellationToken)
    {
        // Create linked token that cancels on either external cancellation or internal disposal
        var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _internalCts.Token);
        try
        {
            ValidateCommand();
            var dataSourceDescriptions = new StringBuilder();
            // Each description is followed by "; ", so sources A and B log as "A; B; ", and no
            // sources log an empty list.
            foreach (var dataSource in DataSources)
            {
                dataSourceDescriptions.Append(dataSource.GetDescription());
                dataSourceDescriptions.Append("; ");
            }

            BothLogs.TryLog(() => APILog.API("Tea2PlusFaultRequest.ExecuteAsync: Filter:{0}, Properties:{1}, Node: {2}, DataSources:[{3}]"
                , executable.Filter, executable.Properties.Flags, executable.Node, dataSourceDescriptions));

            var resultTask = ExecuteNoValidationAsync(progress, linkedCts.Token);
            // The continuation is not returned, so callers await the original task and see its own
            // result or fault.
            resultTask.ContinueWith(_ => linkedCts.Dispose(), TaskScheduler.Default);
            return resultTask;
        }
        catch (Exception ex)
        {
            linkedCts.Dispose();
            BothLogs.TryLog(() => APILog.API("Tea2PlusFaultRequest.ExecuteAsync: Exception:{0}", ex));
            throw;
        }
    }

    public Task<IFaultResults> ExecuteAsync(IProgress<FaultRequestProgress> progress)
    {
        return ExecuteAsync(progress, default);
    }

    public Task<IFaultResults> ExecuteAsync(CancellationToken cancellationToken)
    {
        return ExecuteAsync(null, cancellationToken);
    }

    public Task<IFaultResults> ExecuteAsync()
    {
        return ExecuteAsync(null, default);
    }

    /// <summary>
    /// Throws if no ISO 14229 layer exists for Connection. As in the count request, a progress that
    /// is not a ProgressAdapter for FaultRequestProgress is passed on as null.
    /// </summary>
    private FaultResults PrivateExecute(CancellationToken cancellationToken, IProgress<(Architecture.Tasks.Progress progress, object results)> progress = null)
    {
        var ap = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
        if (ap == null) { throw new InvalidOperationException($"Failed to get ISO14229 application layer for connection."); }

        var task = new FaultRequestTask(ap, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), executable.Properties, executable.Node, executable.Filter, executable.DtcDataSource,
            executable.FailureComponentDataSource, executable.ParameterDataSource, executable.TextDataSource, executable.Priority,
            executable.isUsingScriptBuilderHash, executable.RequestUserDefinedDtc, executable.hashLookup)
        {
            TimeMonitor = executable.executor.Monitor
        };
        using var driver = new Tasks.TaskDriver<FaultRequestProgress>(task, cancellationToken, progress as ProgressAdapter<FaultRequestProgress>);
        driver.Execute();

        return task.GetResult();
    }

    /// <summary>
    /// The base checks run first, then the checks for the current Node.
    /// </summary>
    internal override void ValidateCommand()
    {
        base.ValidateCommand();
        ValidateCommandForNode(executable.Node);
    }

    /// <summary>
    /// Null is rejected here. Storing a node clears Vehicle, so the two are not both set.
    /// </summary>
    public void SetNode(Entities.Tea2PlusNode node)
    {
        if (node == null) throw log.Fatal(new ArgumentNullException(nameof(node)));
        executable.Node = (Tea2PlusNode)node.Clone();
        executable.Vehicle = null;
    }

    /// <summary>
    /// Authorization is checked before anything is stored, so an unauthorized call leaves the
    /// lookup unchanged. The list reference itself is kept, and the flag makes the task use the
    /// script-builder hash.
    /// </summary>
    public void SetHashLookup(List<byte[]> hash)
    {
        ApiAuthorizer.Authorize(MethodAuthorization.SetHashLookup);
        executable.hashLookup = hash;
        executable.isUsingScriptBuilderHash = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The flag makes repeat calls harmless. Cancelling before disposing lets any running request
    /// observe cancellation, because its linked token includes the internal one.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                _internalCts?.Cancel();
                _internalCts?.Dispose();
            }
            _disposed = true;
        }
    }
}

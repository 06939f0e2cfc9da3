/*
 * Fetches the prefailed diagnostic trouble codes of one TEA2+ node over a connection, as an
 * asynchronous command. The public class only collects settings and forwards them to a nested
 * Executable, which an Executor runs. ExecuteAsync checks that a connection and a node are set,
 * logs the start, wraps the caller's progress and hands off to the executor.
 * Executable.ExecuteAsync then runs on the thread pool: it gets the ISO 14229 layer for the
 * connection, drives a PrefailedDtcsRequestTask to completion and returns that task's result,
 * logging how the run ended.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands;

/// <summary>
/// Requests prefailed DTCs from a TEA2+ node.
/// </summary>
public class PrefailedDtcsRequest : ICommand
{
    /// <summary>
    /// Shared by all instances: Log traces constructors and reports validation faults, and ApiLog
    /// writes the API-level start, error and completion lines.
    /// </summary>
    private static readonly BothLogs Log = new(new DoubleLog(typeof(PrefailedDtcsRequest)));
    private static readonly BothLogs ApiLog = new(new DoubleLog("API"));

    /// <summary>
    /// Holds the per-request state (priority, node, connection) that the outer properties read and
    /// write, so the task is built from whatever was set before the run.
    /// </summary>
    private sealed class Executable : IExecutable<IPrefailedDtcsResults, object>
    {
        private PrefailedDtcsRequest request;
        private Executor<IPrefailedDtcsResults, object> executor;

        public Executable(PrefailedDtcsRequest request)
        {
            this.request = request;
        }

        public Task<IPrefailedDtcsResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
        {
            // The token is also passed to Task.Run, so a token that is already cancelled before
            // the delegate starts yields a cancelled task without running it, and no completion
            // line is logged.
            return Task.Run<IPrefailedDtcsResults>(() =>
            {
                IPrefailedDtcsResults result = null;
                Exception error = null;

                try
                {
                    // A null layer stops the run with InvalidOperationException, which the finally
                    // block then logs as an error.
                    var iso14229 = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                    if (iso14229 == null)
                        throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");

                    // The tester address comes from the same connection, and Node.Id and Priority
                    // are read here at run time, not when they were set.
                    var task = new PrefailedDtcsRequestTask(
                        iso14229,
                        ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
                        Node.Id,
                        Priority);

                    // The as-cast yields null when progress is not a ProgressAdapter of this
                    // progress type, and the driver then receives null. The using disposes the
                    // driver even when Execute throws.
                    using var driver = new TaskDriver<PrefailedDtcsRequestProgress>(task, cancellationToken, progress as ProgressAdapter<PrefailedDtcsRequestProgress>);
                    driver.Execute();
                    result = task.GetResult();
                    return result;
                }
                catch (Exception exception)
                {
                    // The exception is only recorded for the completion log and is then rethrown
                    // unchanged with its stack trace.
                    error = exception;
                    throw;
                }
                finally
                {
                    LogCompletion(cancellationToken.IsCancellationRequested, error, result);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Cancellation is checked first, so a run that was cancelled and also threw is logged only
        /// as cancelled, and a null result with no error logs nothing. Any exception from logging
        /// is swallowed so it cannot replace the exception being rethrown through the finally
        /// block.
        /// </summary>
        private void LogCompletion(bool isCancelled, Exception exception, IPrefailedDtcsResults result)
        {
            try
            {
                if (isCancelled)
                {
                    BothLogs.TryLog(() => ApiLog.API("Tea2PlusPrefailedDtcsRequest.Completion: Cancelled"));
                }
                else if (exception != null)
                {
                    BothLogs.TryLog(() => ApiLog.API($"Tea2PlusPrefailedDtcsRequest.Completion: Error: {exception.Message}"));
                }
                else if (result != null)
                {
                    BothLogs.TryLog(() => ApiLog.API($"Tea2PlusPrefailedDtcsRequest.Completion: {result}"));
                }
            }
            catch { }
        }

        public Executor<IPrefailedDtcsResults, object> Executor { set => executor = value; }

        public int Priority { get; set; }

        public Tea2PlusNode Node { get; set; }

        internal IConnection Connection { get; set; }
    }

    private Executable executable;
    private Executor<IPrefailedDtcsResults, object> executor;

    public PrefailedDtcsRequest()
    {
        using (Log.privateLog.Constructor()) {
            Init(null);
        }
    }

    public PrefailedDtcsRequest(IConnection connection)
    {
        using (Log.privateLog.Constructor()) {
            Init(connection);
        }
    }

    private void Init(IConnection connection)
    {
        // The Executable must exist before Connection is assigned, because the Connection setter
        // writes through to it.
        executable = new Executable(this);
        executor = new Executor<IPrefailedDtcsResults, object>(executable);
        Connection = connection;
    }

    public int Priority
    {
        get => executable.Priority;
        set => executable.Priority = value;
    }

    public Task<IPrefailedDtcsResults> ExecuteAsync(IProgress<PrefailedDtcsRequestProgress> progress, CancellationToken cancellationToken)
    {
        try {
            // Validation comes before LogStart because the start line dereferences
            // executable.Node.
            ValidateCommand();
            LogStart(nameof(ExecuteAsync));
            // ProgressMapper turns each (Progress, result) pair from the executor into a
            // PrefailedDtcsRequestProgress that carries only the percentage.
            var p = new ProgressAdapter<PrefailedDtcsRequestProgress>(progress, ProgressMapper);
            return executor.RunAsync(cancellationToken, p);
        }
        catch (Exception e) {
            // Validation failures and errors thrown synchronously by RunAsync are logged and
            // rethrown to the caller rather than returned as a faulted task.
            LogError(e, nameof(ExecuteAsync));
            throw;
        }
    }

    /// <summary>
    /// The shorter overloads pass a null progress, a default token that never cancels, or both.
    /// </summary>
    public Task<IPrefailedDtcsResults> ExecuteAsync(IProgress<PrefailedDtcsRequestProgress> progress) => ExecuteAsync(progress, default);

    public Task<IPrefailedDtcsResults> ExecuteAsync(CancellationToken cancellationToken) => ExecuteAsync(null, cancellationToken);

    public Task<IPrefailedDtcsResults> ExecuteAsync() => ExecuteAsync(null, default);

    private static PrefailedDtcsRequestProgress ProgressMapper((Progress Progress, object Result) touple)
    {
        return new PrefailedDtcsRequestProgress(touple.Progress.Percentage);
    }

    private void LogStart(string method)
    {
        BothLogs.TryLog(() => ApiLog.API($"PrefailedDtcsRequest.{method}: Node: {executable.Node.Id.ToHexString()}"));
    }

    private static void LogError(Exception exception, string method)
    {
        BothLogs.TryLog(() => ApiLog.API($"PrefailedDtcsRequest.{method}: Error: {exception.Message}"));
    }

    private static void LogResult(IPrefailedDtcsResults result, string method)
    {
        BothLogs.TryLog(() => ApiLog.API($"PrefailedDtcsRequest.{method}: {result?.Count ?? 0} prefailed DTCs found."));
        if (result == null) return;
        foreach (var prefailed in result) {
            BothLogs.TryLog(() => ApiLog.API($"    DTC {prefailed.Dtc}, counter = {prefailed.FaultDetectionCounter}."));
        }
    }

    /// <summary>
    /// The ISO 15765-8 connection to a TEA2+ node.
    /// </summary>
    public IConnection Connection
    {
        get => executable.Connection;
        set => executable.Connection = value;
    }

    /// <summary>
    /// Sets the node where prefailed DTCs are to be fetched.
    /// </summary>
    public void SetNode(Tea2PlusNode node)
    {
        // A null node throws; otherwise the node replaces any node set earlier.
        if (node != null) executable.Node = node;
        else throw Log.Fatal(new ArgumentException("Node is not TEA2+."));
    }

    private void ValidateCommand()
    {
        // Only the presence of a connection and a node is checked; Priority is not checked and
        // stays 0 unless it is set.
        if (executable.Connection == null)
            throw Log.Fatal(new InvalidOperationException("Connection must not be null."));

        if (executable.Node == null)
            throw Log.Fatal(new InvalidOperationException("No TEA2+ node has been assigned."));

    }
}

/*
 * Reads fault (DTC) counts from a node over an ISO 14229 connection and returns them as
 * IFaultCountResults. The public command only stores settings on a private Executable and hands
 * that executable to an Executor, whose RunAsync starts the work. The executable then finds the
 * application layer, builds a FaultCountRequestTask and drives it with a TaskDriver on a
 * thread-pool task. Connection, Node, Filter and Priority all live on the executable, so setting
 * them on the command changes what the next run uses. Task progress is turned into
 * FaultCountRequestProgress by ProgressMapper, and a run that starts logs its outcome through
 * LogCompletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;

namespace Torronix.ApciPlus.Tea2Plus.Commands;

public class Tea2PlusFaultCountRequest : ICommand
{
    private sealed class Executable : IExecutable<IFaultCountResults, IList<IFaultCount>>
    {
        internal IConnection Connection;

        internal Tea2PlusNode Node;

        /// <summary>
        /// Defaults to a mask of DtcStatusByte.All, so a request with no Filter set counts faults
        /// of every status. The public Filter setter never lets this become null or a None mask.
        /// </summary>
        internal DtcStatusByteMaskFilter Filter = new(DtcStatusByte.All);

        /// <summary>
        /// This is only assigned through the Executor setter. ExecuteAsync reads its Monitor when
        /// it builds the task, so it must be set before a run starts.
        /// </summary>
        private Executor<IFaultCountResults, IList<IFaultCount>> executor;
        public Executor<IFaultCountResults, IList<IFaultCount>> Executor { set => executor = value; }

        public int Priority { get; set; }

        /// <summary>
        /// Runs the whole request on the thread pool: get the ISO 14229 layer for Connection, build
        /// the task with that connection's tester address, drive it and return its result. If the
        /// token is already cancelled when Task.Run schedules the work, the delegate never runs and
        /// nothing is logged.
        /// </summary>
        public Task<IFaultCountResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
        {
            return Task.Run(() =>
            {
                IFaultCountResults results = null;
                Exception exception = null;
                try
                {
                    var ap = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);
                    // A missing application layer becomes an exception here, which the catch
                    // records so the completion log reports it as an error.
                    if (ap == null) { throw new InvalidOperationException($"Failed to get ISO14229 application layer for connection."); }

                    var task = new FaultCountRequestTask(ap, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), Node, Filter, Priority)
                    {
                        TimeMonitor = executor.Monitor
                    };
                    // Progress is passed on only if it is a ProgressAdapter for this progress
                    // type; any other IProgress becomes null here. GetResult is read only after
                    // Execute returns.
                    using var driver = new TaskDriver<FaultCountRequestProgress>(task, cancellationToken, progress as ProgressAdapter<FaultCountRequestProgress>);
                    driver.Execute();

                    results = task.GetResult();
                    return results;
                }
                catch (Exception e)
                {
                    exception = e;
                    // Rethrowing keeps the original stack and makes the returned task fault, while
                    // the saved reference feeds LogCompletion.
                    throw;
                }
                finally
                {
                    // This runs on success, failure and cancellation alike. The token state is
                    // checked first, so a run that fails after cancellation is logged as
                    // cancelled.
                    LogCompletion(cancellationToken.IsCancellationRequested, exception, results);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Picks one log line by precedence: cancelled, then error, then result; a null result with
        /// no error logs nothing. For example, two counts whose NodeIds are Tea2PlusNodeId values
        /// give "Result: &lt;hex&gt;: 3, &lt;hex&gt;: 0", while other id types use ToString.
        /// </summary>
        private void LogCompletion(bool isCancelled, Exception exception, IFaultCountResults faultCountResults)
        {
            try
            {
                if (isCancelled)
                {
                    BothLogs.TryLog(() => APILog.API("Tea2PlusFaultCountRequest.Completion: Cancelled"));
                }
                else if (exception != null)
                {
                    BothLogs.TryLog(() => APILog.API("Tea2PlusFaultCountRequest.Completion: Error: {0}", exception.Message));
                }
                else if (faultCountResults != null)
                {
                    BothLogs.TryLog(() => APILog.API("Tea2PlusFaultCountRequest.Completion: Result: {0}",
                            string.Join(", ", faultCountResults.Select(fc =>
                                $"{(fc.NodeId is Tea2PlusNodeId tea2PlusNodeId ? tea2PlusNodeId.ToHexString() : fc.NodeId.ToString())}: {fc.Count}")
                            )));
                }
            }
            catch { } //Logging should never cause the command to fail
        }
    }

    private static BothLogs log = new(new DoubleLog(typeof(Tea2PlusFaultCountRequest)));
    private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
    private Executable executable;
    private Executor<IFaultCountResults, IList<IFaultCount>> executor;

    public Tea2PlusFaultCountRequest()
    {
        // Init runs inside the constructor log scope. The parameterless constructor leaves
        // Connection null, which ExecuteAsync rejects until it is set.
        using (log.privateLog.Constructor())
        {
            Init(null);
        }
    }

    public Tea2PlusFaultCountRequest(IConnection connection)
    {
        using (log.privateLog.Constructor())
        {
            Init(connection);
        }
    }

    /// <summary>
    /// Order matters here: the Connection setter writes through to executable, so the executable
    /// must exist before the last line runs.
    /// </summary>
    private void Init(IConnection connection)
    {
        executable = new Executable();
        executor = new Executor<IFaultCountResults, IList<IFaultCount>>(executable);
        Connection = connection;
    }

    /// <summary>
    /// Wraps the progress, logs the current settings, validates and starts the executor. The catch
    /// only sees exceptions thrown before a task is returned, such as a null Connection; failures
    /// inside the run surface through the returned task.
    /// </summary>
    public Task<IFaultCountResults> ExecuteAsync(IProgress<FaultCountRequestProgress> progress, CancellationToken cancellationToken)
    {
        try
        {
            using (log.privateLog.Method(nameof(ExecuteAsync)))
            {
                var adapter = new ProgressAdapter<FaultCountRequestProgress>(progress, ProgressMapper);

                BothLogs.TryLog(() => APILog.API("Tea2PlusFaultCountRequest.ExecuteAsync: Filter:{0}, Node:{1}", executable.Filter, executable.Node));
                ValidateCommand();

                return executor.RunAsync(cancellationToken, adapter);
            }
        }
        catch (Exception ex)
        {
            BothLogs.TryLog(() => APILog.API("Tea2PlusFaultCountRequest.ExecuteAsync: Exception:{0}", ex));
            throw;
        }
    }

    public Task<IFaultCountResults> ExecuteAsync(IProgress<FaultCountRequestProgress> progress)
    {
        return ExecuteAsync(progress, default);
    }

    public Task<IFaultCountResults> ExecuteAsync(CancellationToken cancellationToken)
    {
        return ExecuteAsync(null, cancellationToken);
    }

    public Task<IFaultCountResults> ExecuteAsync()
    {
        return ExecuteAsync(null, default);
    }

    /// <summary>
    /// Converts the internal (progress, results) pair into the public progress type. Results that
    /// are not an IList&lt;IFaultCount&gt; become null, while the percentage is still passed on.
    /// </summary>
    private static FaultCountRequestProgress ProgressMapper((Architecture.Tasks.Progress progress, object results) touple)
    {
        var (internalProgress, results) = touple;
        return new FaultCountRequestProgress(results as IList<IFaultCount>, internalProgress.Percentage);
    }

    public IConnection Connection { get => executable.Connection; set => executable.Connection = value; }

    public int Priority { get => executable.Priority; set => executable.Priority = value; }

    public override string ToString()
    {
        if (Connection != null)
        {
            return $"Tea2PlusFaultCountRequest [{Connection}]";
        }
        return "Tea2PlusFaultCountRequest";
    }

    /// <summary>
    /// A null node clears the target, and any type other than Tea2PlusNode is rejected. What gets
    /// stored is the value returned by Clone, not the caller's instance.
    /// </summary>
    public void SetNode(INode node)
    {
        if (node == null)
        {
            executable.Node = null;
            return;
        }

        if (node is not Tea2PlusNode tea2PlusNode)
        {
            throw log.Fatal(new ArgumentException("Node is not Tea2PlusNode"));
        }

        executable.Node = (Tea2PlusNode)tea2PlusNode.Clone();
    }

    public IFaultFilter Filter
    {
        get => executable.Filter;
        set
        {
            // The arms are checked in order: the non-null patterns reject a wrong filter type,
            // then a None mask, and otherwise accept the value; only null reaches the discard arm.
            // A rejected value leaves the previous filter in place, because the throw happens
            // before the assignment.
            executable.Filter = value switch
            {
                { } when value is not DtcStatusByteMaskFilter => throw log.Fatal(new ArgumentException("Filter is not DtcStatusByteMaskFilter")),
                { } when ((DtcStatusByteMaskFilter)value).DtcStatusByteMask == DtcStatusByte.None => throw log.Fatal(new ArgumentException("DTCStatusMask of zero in Filter does not make sense")),
                { } => (DtcStatusByteMaskFilter)value,
                _ => throw log.Fatal(new ArgumentException("Filter must not be null"))
            };
        }
    }

    /// <summary>
    /// Only Connection is required here; a null Node is not rejected.
    /// </summary>
    private void ValidateCommand()
    {
        if (executable.Connection == null)
        {
            throw log.Fatal(new InvalidOperationException("Connection must not be null."));
        }
    }

    /// <summary>
    /// Exposes the executor's monitor, which the executable passes to each task as TimeMonitor.
    /// </summary>
    public TimeMonitor Monitor => executor.Monitor;
}

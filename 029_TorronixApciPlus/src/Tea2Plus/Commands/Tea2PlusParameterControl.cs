using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterControl;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using static Torronix.ApciPlus.Utilities.TimeMonitor;
using ParameterControlTask = Torronix.ApciPlus.Tea2Plus.Tasks.ParameterControlTask;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    // Keep the usings sorted alphabetically!
    /// <summary>
    /// This class implements the <see cref="IParameterControl"/> interface. It orchestrates calling the DIDs on a Tea2+ node.
    /// Any errors will be an exception to execution and no results will be returned.
    /// </summary>
    /// <seealso cref="Torronix.ApciPlus.Architecture.Commands.IFingerprintable" />
    public class Tea2PlusParameterControl : IFingerprintable, ICommand
    {
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusParameterControl)));

        internal Executable executable;
        private Executor<IParameterControlResults, List<IParameterControlResult>> executor;

        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusParameterControl"/> class.
        /// </summary>
        public Tea2PlusParameterControl()
        {
            using(log.privateLog.Constructor())
            {
                // A null connection is accepted at construction. It is only rejected when
                // ExecuteAsync validates the command.
                Init(null);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusParameterControl"/> class.
        /// </summary>
        /// <param name="connection">The connection to an ECU group.</param>
        public Tea2PlusParameterControl(IConnection connection)
        {
            using (log.privateLog.Constructor())
            {
                Init(connection);
            }
        }

        private void Init(IConnection connection)
        {
            executable = new Executable();
            // The executor wraps the same Executable instance that the properties below read and
            // write.
            executor = new Executor<IParameterControlResults, List<IParameterControlResult>>(executable);
            Connection = connection;
        }

        /// <summary>
        /// Gets or sets the IO control task priority. Higher value is higher priority.
        /// </summary>
        public int Priority
        {
            get => executable.Priority;
            set => executable.Priority = value;
        }

        /// <summary>
        /// Gets the availabe data sources.
        /// </summary>
        public IList<IDataSource> DataSources => executable.dataSources;

        /// <summary>
        /// Gets the security source.
        /// </summary>
        /// <value>
        /// The security source.
        /// </value>
        public ISecuritySource SecuritySource => executable.SecuritySource;

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        public IConnection Connection
        {
            get => executable.Connection;
            set => executable.Connection = value;
        }

        /// <summary>
        /// Sets the node.
        /// </summary>
        /// <param name="node">A node.</param>
        /// <exception cref="System.ArgumentException">node is not of type Tea2PlusNode - node</exception>
        public void SetNode(INode node)
        {
            if (node == null)
            {
                throw log.Error(new ArgumentNullException(nameof(node)));
            }

            if (!(node is Tea2PlusNode tea2PlusNode))
            {
                throw log.Error(new ArgumentException($"Must be a {nameof(Tea2PlusNode)}", nameof(node)));
            }

            // Stores a clone rather than the caller's instance, so the command keeps its own node
            // object and does not share the caller's.
            executable.node = (Tea2PlusNode)tea2PlusNode.Clone();
        }

        /// <summary>
        /// Gets or sets the action to take.
        /// </summary>
        /// <value>
        /// The action.
        /// </value>
        public ControlAction Action
        {
            get => executable.Action;
            set => executable.Action = value;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public Tea2PlusParameter InputOutput
        {
            get => executable.InputOutput;
            set
            {
                if (value == null)
                {
                    throw log.Error(new ArgumentNullException(nameof(value)));
                }

                if (!value.HasDefinition)
                {
                    throw log.Error(new ArgumentException("Property Input must have a definition."));
                }

                var parameterValue = value.Value;
                // This check reads the current Action, so Action must be set before InputOutput.
                // If the order is reversed, a value-less parameter is accepted and only fails
                // later at execution.
                if (executable.Action == ControlAction.ShortTermAdjustment && !parameterValue.HasValue)
                {
                    throw log.Error(new ArgumentException("Property Input must have value."));
                }

                if (value.ParameterBinding == null)
                {
                    throw log.Error(new ArgumentException("Property Input must have parameter binding."));
                }

                if (!value.IsControllable)
                {
                    throw log.Error(new ArgumentException("Property Input must be controllable."));
                }

                if (value.ParameterBinding.GetDIDBinding() == null)
                {
                    throw log.Error(new ArgumentException("Property Input must have DID binding."));
                }

                executable.InputOutput = value;
            }
        }

        private void ValidateCommand()
        {
            if (Connection == null)
            {
                throw log.Fatal(new InvalidOperationException($"{nameof(Connection)} must not be null."));
            }

            if (executable.node == null)
            {
                throw log.Error(new InvalidOperationException("Node must not be null."));
            }

            if (executable.node.MswPartnumber == null)
            {
                throw log.Error(new InvalidOperationException($"Msw partnumber in {nameof(executable.node)} must not be null."));
            }

            // Null and empty are checked separately so each case gets its own message.
            if (executable.node.MswPartnumber == string.Empty)
            {
                throw log.Error(new InvalidOperationException($"Msw partnumber in {nameof(executable.node)} must not be empty."));
            }

            // Only null is rejected here. An empty node name passes.
            if (executable.node.NodeName == null)
            {
                throw log.Error(new InvalidOperationException($"Node name in {nameof(executable.node)} must not be null"));
            }

            if (executable.InputOutput == null)
            {
                throw log.Error(new InvalidOperationException($"{nameof(InputOutput)} parameter must not be null"));
            }

            // The InputOutput setter has already ensured that ParameterBinding and its DID binding
            // are non-null, so this chain cannot hit a null binding. Any access level other than
            // Open needs a security source among DataSources.
            if (InputOutput.ParameterBinding.GetDIDBinding().ReadWriteAccessLevel != 0 && SecuritySource == null)
            {
                throw log.Error(new InvalidOperationException("Security data source is required for security access"));
            }

            // Checked here and not in the setter because Action may change after InputOutput is
            // assigned.
            if (executable.Action == ControlAction.ResetToDefault && !executable.InputOutput.IsResetToDefaultSupported)
            {
                throw log.Error(new InvalidOperationException("Reset to default is not supported"));
            }
        }

        /// <summary>
        /// Starts the IO control task.
        /// </summary>
        /// <param name="progress">An optional callback to get progress logged.</param>
        /// <param name="cancellationToken">A <see cref="T:System.Threading.CancellationToken" /> to observe while waiting for the task to complete.</param>
        /// <returns>
        /// An instance of <see cref="IParameterControlResults"/>
        /// </returns>
        public Task<IParameterControlResults> ExecuteAsync(IProgress<ParameterControlProgress> progress, CancellationToken cancellationToken)
        {
            // Validation runs synchronously. Invalid setup makes the call itself throw, instead of
            // returning a faulted task.
            try
            {
                // Validation must come first, because the log line below dereferences InputOutput
                // and the node.
                ValidateCommand();

                StringBuilder sb = new StringBuilder();
                foreach (var ds in DataSources)
                {
                    sb.Append(ds.GetDescription());
                    sb.Append("; ");
                }

                // TryLog wraps the call, so a logging failure does not abort the command.
                BothLogs.TryLog(() => APILog.API("Tea2PlusParameterControl.ExecuteAsync: Action:{0}, InputOutput:{1}, Node:{2}, DataSources:[{3}]", Action, executable.InputOutput.Id.Code, executable.node, sb));

                var progressAdapter = new ProgressAdapter<ParameterControlProgress>(progress, ProgressMapper);

                return executor.RunAsync(cancellationToken, progressAdapter);
            }
            catch (Exception e)
            {
                BothLogs.TryLog(() => APILog.API("Tea2PlusParameterControl.ExecuteAsync: Exception:{0}", e));

                // Rethrows the original exception after logging it, keeping its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Starts the IO control task.
        /// </summary>
        /// <param name="progress">An optional callback to get progress logged.</param>
        /// <returns>
        /// An instance of <see cref="T:System.Threading.Tasks.Task" /> representing the work done.
        /// </returns>
        public Task<IParameterControlResults> ExecuteAsync(IProgress<ParameterControlProgress> progress)
        {
            // A default token can never be cancelled.
            return ExecuteAsync(progress, default(CancellationToken));
        }

        /// <summary>
        /// Starts the IO control task.
        /// </summary>
        /// <param name="cancellationToken">A <see cref="T:System.Threading.CancellationToken" /> to observe while waiting for the task to complete.</param>
        /// <returns>
        /// An instance of <see cref="IParameterControlResults"/>
        /// </returns>
        public Task<IParameterControlResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        /// <summary>
        /// Starts the IO control task.
        /// </summary>
        /// <returns>
        /// An instance of <see cref="IParameterControlResults"/>
        /// </returns>
        public Task<IParameterControlResults> ExecuteAsync()
        {
            return ExecuteAsync(null, default(CancellationToken));
        }

        /// <summary>
        /// Only the percentage is passed on. The second tuple item is dropped.
        /// </summary>
        private static ParameterControlProgress ProgressMapper((Progress, object) tuple)
        {
            (Progress progress, _) = tuple;
            return new ParameterControlProgress(progress.Percentage);
        }

        /// <summary>
        /// Gets or sets the Fingerprint.
        /// </summary>
        /// <exception cref="System.ArgumentException">Must be of type Tea2Plus Fingerprint - value</exception>
        IFingerprint IFingerprintable.Fingerprint
        {
            get => Fingerprint;
            // The type pattern fails for null as well, so assigning null through the interface
            // throws rather than clearing the fingerprint.
            set => Fingerprint = value is Fingerprint result ? result : throw log.Fatal(new ArgumentException("Tea2Plus.Fingerprint expected."));
        }

        /// <summary>
        /// Gets or sets the Fingerprint.
        /// </summary>
        public Fingerprint Fingerprint
        {
            get => executable.Fingerprint;
            set => executable.Fingerprint = value;
        }

        internal class Executable : IExecutable<IParameterControlResults, List<IParameterControlResult>>
        {
            private Executor<IParameterControlResults, List<IParameterControlResult>> executor;

            /// <summary>
            /// Sets the executor.
            /// </summary>
            /// <value>
            /// The executor.
            /// </value>
            public Executor<IParameterControlResults, List<IParameterControlResult>> Executor
            {
                set
                {
                    executor = value;
                }
            }

            internal readonly IList<IDataSource> dataSources = new List<IDataSource>();

            internal Tea2PlusNode node;

            private ParameterControlTask task;

            /// <summary>
            /// Uses the first data source that is an ISecuritySource. Returns null when there is
            /// none, which ValidateCommand rejects unless the DID is Open.
            /// </summary>
            internal ISecuritySource SecuritySource => dataSources.FirstOrDefault(d => d is ISecuritySource) as ISecuritySource;

            internal ManualResetEvent taskCreated = new ManualResetEvent(false);

            public Task<IParameterControlResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // Passing the token to Task.Run means an already cancelled token gives a cancelled
                // task without running this delegate. In that case LogCompletion is not reached.
                return Task.Run<IParameterControlResults>(() =>
                {
                    IParameterControlResults result = null;
                    Exception exception = null;

                    try
                    {
                        // Checked again inside the delegate, for cancellation that arrives between
                        // scheduling and start.
                        cancellationToken.ThrowIfCancellationRequested();

                        // Resolved per run from the connection, so changing Connection between
                        // runs takes effect on the next run.
                        IDiagnosticServices applicationLayer = Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection);

                        if (applicationLayer == null)
                        {
                            throw new InvalidOperationException("Failed to get ISO14229 application layer for connection.");
                        }

                        // Reads executor.Monitor, so the Executor property must have been assigned
                        // before execution. A new task is created on each run and replaces the
                        // previous one.
                        task = new ParameterControlTask(applicationLayer, ConnectionToAddress<TesterAddress>.Instance.Get(Connection), node, InputOutput, Action, SecuritySource, Fingerprint, Priority) { TimeMonitor = executor.Monitor };
                        // The cast yields null when progress is not a ProgressAdapter. The public
                        // ExecuteAsync always passes one, even when the caller's progress is null.
                        TaskDriver<ParameterControlProgress> driver = new TaskDriver<ParameterControlProgress>(task, cancellationToken, progress as ProgressAdapter<ParameterControlProgress>);

                        // Disposing the driver here releases it even when Execute or GetResult
                        // throws.
                        using (driver)
                        {
                            driver.Execute();
                            result = task.GetResult();
                        }

                        return result;
                    }
                    catch (Exception e)
                    {
                        // Captured so the finally block can tell failure from success. The
                        // exception still propagates unchanged.
                        exception = e;
                        throw;
                    }
                    finally
                    {
                        // Runs on success, failure and in-flight cancellation alike.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    }
                }, cancellationToken);
            }

            public IConnection Connection { get; set; }

            public Tea2PlusParameter InputOutput { get; set; }

            public int Priority { get; set; }

            public ControlAction Action { get; set; }

            internal Fingerprint Fingerprint { get; set; }

            private void LogCompletion(bool isCancelled, Exception exception, IParameterControlResults results)
            {
                try
                {
                    // Cancellation takes precedence. An exception thrown after cancellation was
                    // requested is logged as "Cancelled", not as an error. A successful result
                    // with a null value logs nothing.
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusParameterControl.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusParameterControl.Completion: Error: {0}", exception.Message));
                    }
                    else if (results != null)
                    {
                        BothLogs.TryLog(() => APILog.API("Tea2PlusParameterControl.Completion: Result:{0} ParameterControl Results", results.Count));
                    }
                }
                catch
                {
                    // Ignore logging errors that don't impact user experience
                }
            }
        }
    }
}

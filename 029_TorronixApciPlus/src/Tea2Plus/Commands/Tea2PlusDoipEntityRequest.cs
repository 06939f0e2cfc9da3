/*
 * Runs DoIP entity discovery as a command. The caller sets an adapter, an optional filter or
 * static IP list, properties, a timeout and a priority, and each setting is forwarded into a
 * private Executable. ExecuteAsync validates these settings, wraps the caller's progress reporter
 * and starts the Executor. The Executor runs the Executable's ExecuteAsync, which builds a
 * DoipEntityRequestTask from the stored fields on a thread-pool task, drives it and logs how it
 * ended. The settings live only in the Executable's fields and are read when the background task
 * builds the request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using DoipEntityRequestTask = Torronix.ApciPlus.DoIP.Tasks.DoipEntityRequestTask;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    public class Tea2PlusDoipEntityRequest : Architecture.Commands.ICommand
    {
        /// <summary>
        /// Holds every request setting. The public properties of the command only read and write
        /// its fields.
        /// </summary>
        private Executable executable;

        /// <summary>
        /// Built around the executable in the constructor. ExecuteAsync starts a run through its
        /// RunAsync.
        /// </summary>
        private Executor<IDoipEntityResults, List<IDoipEntity>> executor;

        public IDoipAdapter Adapter
        {
            get => this.executable.adapter;
            set => this.executable.adapter = value;
        }

        public Tea2PlusDoipEntityRequest(IDoipAdapter adapter)
        {
            // The authorization check comes first, before the executable and executor are created.
            ApiAuthorizer.Authorize(MethodAuthorization.FullDoip);

            using (log.privateLog.Constructor())
            {
                // The executable must exist before the executor, because the executor is
                // constructed from it. The adapter is stored last, through the executable's field.
                this.executable = new Executable(this);
                this.executor = new Executor<IDoipEntityResults, List<IDoipEntity>>(this.executable);
                this.executable.adapter = adapter;
            }
        }

        /// <summary>
        /// Leaves Adapter null, so Adapter must be set before ExecuteAsync or ValidateCommand
        /// throws.
        /// </summary>
        public Tea2PlusDoipEntityRequest() : this(null)
        {
        }

        public IDoipFilter Filter
        {
            get => this.executable.filter;
            set => this.executable.filter = value;
        }

        /// <summary>
        /// Stores the list reference itself and replaces any earlier list. Passing null clears it.
        /// A non-null list combined with a Filter makes ValidateCommand reject the command.
        /// </summary>
        public void AddStaticIps(List<System.Net.IPAddress> ipAddresses)
        {
            this.executable.ipAddresses = ipAddresses;
        }

        public DoipEntityRequestProperties Properties
        {
            get => this.executable.Properties;
            set => this.executable.Properties = value;
        }

        public int CommandTimeout
        {
            get => this.executable.Timeout;
            set => this.executable.Timeout = value;
        }

        private void ValidateCommand()
        {
            if (Adapter == null)
            {
                throw log.Error(new System.InvalidOperationException("Tea2PlusDoipEntityRequest must have an adapter."));
            }

            // The integer form of Flags must be at most 3. For example, 3 passes and 4 throws.
            if (this.Properties == null || (int) this.Properties.Flags > 3)
            {
                throw log.Error(new System.InvalidOperationException("Tea2PlusDoipEntityRequest must have properties set to a valid value."));
            }

            // A static IP list and a filter cannot be used together.
            if (this.executable.ipAddresses != null && this.Filter != null)
            {
                throw log.Error(new System.InvalidOperationException("Tea2PlusDoipEntityRequest cant request use filter when static IP addresses are used."));
            }
        }

        public System.Threading.Tasks.Task<IDoipEntityResults> ExecuteAsync(System.IProgress<DoipEntityRequestProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                // Validation runs synchronously, so configuration errors throw from ExecuteAsync
                // itself rather than faulting the returned task. The catch logs them and rethrows.
                this.ValidateCommand();
                // ProgressMapper turns the internal (Progress, object) pairs into the public
                // DoipEntityRequestProgress. A null progress is handed to the adapter as it is.
                var progressAdapter = new ProgressAdapter<DoipEntityRequestProgress>(progress, ProgressMapper);
                BothLogs.TryLog(() => ApiLog.API("Tea2PlusDoipEntityRequest.ExecuteAsync: Filter:{0}, Properties:{1}",
                    this.executable.filter, this.executable.Properties));
                return this.executor.RunAsync<Progress>(cancellationToken, progressAdapter);
            }
            catch (System.Exception e)
            {
                BothLogs.TryLog(() => ApiLog.API("Tea2PlusDoipEntityRequest.ExecuteAsync: Exception:{0}", e));
                throw;
            }
        }

        public System.Threading.Tasks.Task<IDoipEntityResults> ExecuteAsync(System.IProgress<DoipEntityRequestProgress> progress)
        {
            return this.ExecuteAsync(progress, CancellationToken.None);
        }

        public System.Threading.Tasks.Task<IDoipEntityResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return this.ExecuteAsync((System.IProgress<DoipEntityRequestProgress>) null, cancellationToken);
        }

        public System.Threading.Tasks.Task<IDoipEntityResults> ExecuteAsync()
        {
            return this.ExecuteAsync((System.IProgress<DoipEntityRequestProgress>) null, CancellationToken.None);
        }

        /// <summary>
        /// Only the percentage from the first element is used. The second element of the pair is
        /// ignored.
        /// </summary>
        private static DoipEntityRequestProgress ProgressMapper((Progress, object) touple)
        {
            var progress = touple.Item1;
            return new DoipEntityRequestProgress(progress.Percentage);
        }

        private sealed class Executable : IExecutable<IDoipEntityResults, List<IDoipEntity>>
        {
            private readonly Tea2PlusDoipEntityRequest doipEntityRequest;
            public IDoipAdapter adapter;
            public IDoipFilter filter;
            public DoipEntityRequestProperties Properties;
            private Executor<IDoipEntityResults, List<IDoipEntity>> executor;
            public int priority;
            /// <summary>
            /// Keeps the Iso13400UdpIPv4Settings.DoIP_Control default until CommandTimeout is set.
            /// The value is passed unchanged to DoipEntityRequestTask.
            /// </summary>
            public int Timeout { get; set; } = Iso13400UdpIPv4Settings.DoIP_Control;
            public List<System.Net.IPAddress> ipAddresses;

            public Executable(Tea2PlusDoipEntityRequest doipEntityRequest)
            {
                this.doipEntityRequest = doipEntityRequest;
            }

            public System.Threading.Tasks.Task<IDoipEntityResults> ExecuteAsync<T>(CancellationToken cancellationToken, System.IProgress<(T, object)> progress = null)
            {
                // The token is also passed to Task.Run. If it is already cancelled before the
                // delegate starts, the task ends cancelled without running the body, and
                // LogCompletion is not called.
                return System.Threading.Tasks.Task.Run(() =>
                {
                    IDoipEntityResults result = null;
                    System.Exception exception = null;

                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        var task = new DoipEntityRequestTask(this.adapter, this.filter, this.Properties, this.Timeout,
                            this.priority, this.ipAddresses);

                        // The `as` cast yields null for any progress object that is not a
                        // ProgressAdapter<DoipEntityRequestProgress>, and the driver then gets no
                        // reporter.
                        using (var t = new TaskDriver<DoipEntityRequestProgress>(task, cancellationToken,
                            progress as ProgressAdapter<DoipEntityRequestProgress>))
                        {
                            t.Execute();
                            // The result is read only after Execute has returned, while the driver
                            // is still undisposed.
                            result = task.GetResult();
                        }

                        return result;
                    }
                    catch (System.Exception e)
                    {
                        exception = e;
                        throw;
                    }
                    finally
                    {
                        // Runs after success, failure or cancellation. A cancelled token takes
                        // precedence, so a run that produced a result is still logged as
                        // cancelled.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, result);
                    }
                }, cancellationToken);
            }

            /// <summary>
            /// Swallows all exceptions, so a logging failure can never replace the original
            /// exception or result of the run.
            /// </summary>
            private void LogCompletion(bool isCancelled, System.Exception exception, IDoipEntityResults result)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => ApiLog.API("Tea2PlusDoipEntityRequest.Completion: Cancelled"));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => ApiLog.API("Tea2PlusDoipEntityRequest.Completion: Error: {0}",
                            exception.Message));
                    }
                    else if (result != null)
                    {
                        BothLogs.TryLog(() =>
                            ApiLog.API("Tea2PlusDoipEntityRequest.Completion: Result: {0} DoIP entities", result.Count));
                    }
                }
                catch
                {
                }
            }

            public Executor<IDoipEntityResults, List<IDoipEntity>> Executor
            {
                set => this.executor = value;
            }
        }

        private static readonly BothLogs ApiLog = new BothLogs(new DoubleLog("API"));

        private static readonly BothLogs log =
            new BothLogs(new DoubleLog(typeof(Tea2PlusDoipEntityRequest)));

        /// <summary>
        /// Forwarded into the DoipEntityRequestTask when the request runs.
        /// </summary>
        public int Priority { get => this.executable.priority; set => this.executable.priority = value; }
    }
}

/*
 * Requests the on-vehicle test definitions for one node from registered data sources, with
 * progress reports and cancellation. Settings (a copy of the node, the filter, the properties, the
 * data sources and the priority) live in an internal Executable that a generic Executor runs.
 * ExecuteAsync validates the setup, adapts the caller's progress through ProgressMapper, logs the
 * inputs and starts the executor. On the thread pool, the Executable builds an
 * OnVehicleTestRequestTask from the first test source and the first text source it finds, drives
 * it with a TaskDriver and returns its result. Properties has no default, so it must be set before
 * any run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
    public class Tea2PlusOnVehicleTestRequest : ICommand
    {
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusOnVehicleTestRequest)));
        /// <summary>
        /// Holds all request state; the executor wraps this instance, so Init creates it first.
        /// </summary>
        private Executable executable;

        private Executor<IOnVehicleTestRequestResults, IList<Tea2PlusOnVehicleTest>> executor;

        public Tea2PlusOnVehicleTestRequest()
        {
            using (log.privateLog.Constructor()) {
                Init();
            }
        }

        private void Init()
        {
            executable = new Executable();
            executor = new Executor<IOnVehicleTestRequestResults, IList<Tea2PlusOnVehicleTest>>(executable);
        }

        public Task<IOnVehicleTestRequestResults> ExecuteAsync(IProgress<TestRequestProgress> progress, CancellationToken cancellationToken)
        {
            try {
                // Validation failures are thrown synchronously and logged by the catch below,
                // never by LogCompletion.
                ValidateCommand();

                var adaptedProgress = new ProgressAdapter<TestRequestProgress>(progress, ProgressMapper);
                LogInput("Tea2PlusOnVehicleTestRequest.ExecuteAsync");

                return executor.RunAsync(cancellationToken, adaptedProgress);
            } catch (Exception exception) {
                // Only setup failures reach this catch; failures inside the run fault the returned
                // Task and are logged by Executable.LogCompletion.
                LogException("Tea2PlusOnVehicleTestRequest.ExecuteAsync", exception);
                throw;
            }
        }

        public Task<IOnVehicleTestRequestResults> ExecuteAsync(IProgress<TestRequestProgress> progress)
        {
            return ExecuteAsync(progress, default(CancellationToken));
        }

        public Task<IOnVehicleTestRequestResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync((IProgress<TestRequestProgress>)null, cancellationToken);
        }

        public Task<IOnVehicleTestRequestResults> ExecuteAsync()
        {
            // The shorter overloads forward to the full form with a null progress or a default
            // token, which can never be cancelled.
            return ExecuteAsync((IProgress<TestRequestProgress>)null, default(CancellationToken));
        }

        /// <summary>
        /// Maps the executor's (Progress, results) pair to TestRequestProgress; results that are
        /// not an IList&lt;IOnVehicleTestDefinition&gt; become null.
        /// </summary>
        private static TestRequestProgress ProgressMapper((Progress progress, object results) touple)
        {
            var  percentage = touple.progress.Percentage;

            return new TestRequestProgress(touple.results as IList<IOnVehicleTestDefinition>, percentage);
        }

        private void LogInput(string callingMethod)
        {
            // For ExecuteAsync this yields a format such as
            // "Tea2PlusOnVehicleTestRequest.ExecuteAsync: {0}: {1}", filled with "Node" and either
            // the node's long string or "none".
            LogApi(callingMethod + ": {0}: {1}", "Node", GetNodeString());
            LogApi("     Filter: {0}", ApiLogger.MaybeNull(executable.Filter));
            LogApi("     Properties: [{0}]", executable.Properties.Flags);
            LogApi("     DataSources: [{0}]", ApiLogger.Format(DataSources.Select(d => d.GetDescription())));
        }

        internal static void LogOutput(string callingMethod, IOnVehicleTestRequestResults result)
        {
            // Starts empty, so a null result, or one that is not an OnVehicleTestRequestResults,
            // is logged as zero tests; otherwise each test's Id.Code is listed.
            var loggedTestIds = Array.Empty<string>();
            var res = result as OnVehicleTestRequestResults;
            if (res != null)
                loggedTestIds = res.Select((Tea2PlusOnVehicleTest p) => p.Id.Code)
                                   .ToArray();
            LogApi("{0}: {1}", callingMethod, ApiLogger.FormatWithCount("tests", loggedTestIds));
        }

        private string GetNodeString()
        {
            if (executable.Node == null) {
                return "none";
            }
            return executable.Node.ToLongString();
        }

        internal static void LogApi(string format, params object[] args)
        {
            BothLogs.TryLog(() => { APILog.API(format, args); });
        }

        internal static void LogException(string callingMethod, Exception exception)
        {
            LogApi("{0}: Exception: {1}", callingMethod, exception);
        }

        /// <summary>
        /// Holds what the run reads; its fields are read once when the task is built, so changes
        /// made after a run starts do not reach that run.
        /// </summary>
        internal class Executable : IExecutable<IOnVehicleTestRequestResults, IList<Tea2PlusOnVehicleTest>>
        {
            internal IList<IDataSource> DataSources = new List<IDataSource>();
            internal Tea2PlusNode Node;
            internal FilterExpression<ITestFilter> Filter;
            internal Tea2PlusTestProperties Properties;
            internal Executor<IOnVehicleTestRequestResults, IList<Tea2PlusOnVehicleTest>> executor;

            /// <summary>
            /// The first entry implementing each interface wins; ValidateCommand only requires the
            /// list to be non-empty, so either source may come back null here.
            /// </summary>
            internal IOnVehicleTestDataSource TestDataSource => DataSources.FirstOrDefault(d => d is IOnVehicleTestDataSource) as IOnVehicleTestDataSource;
            internal ISecuritySource SecuritySource => DataSources.FirstOrDefault(d => d is ISecuritySource) as ISecuritySource;

            public Task<IOnVehicleTestRequestResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                // Passing the token to Task.Run lets an already cancelled request end without
                // running the delegate, and in that case no completion is logged.
                return Task.Run(() =>
                {
                    IOnVehicleTestRequestResults testRequestResults = null;
                    Exception taskException = null;
                    try
                    {
                        // TimeMonitor comes from the executor field, which is filled only through
                        // the Executor setter.
                        var testDefinitionTask = new OnVehicleTestRequestTask(TestDataSource, TextDataSource, Properties, Filter, Node, Priority) { TimeMonitor = executor.Monitor };

                        using (var taskDriver = new TaskDriver<TestRequestProgress>(testDefinitionTask, cancellationToken,
                            progress as ProgressAdapter<TestRequestProgress>))
                        {
                            // Blocks this pool thread until the task completes or is cancelled;
                            // the result is read afterwards.
                            taskDriver.Execute();

                            testRequestResults = testDefinitionTask.GetResult();
                        }
                    }
                    catch (Exception exception)
                    {
                        taskException = exception;
                        throw;
                    }
                    finally
                    {
                        // Called on success, failure and cancellation; the cancel flag is checked
                        // before the exception, so a failure after cancellation is logged as
                        // Cancelled.
                        LogCompletion(cancellationToken.IsCancellationRequested, taskException, testRequestResults);
                    }
                    return testRequestResults;
                }, cancellationToken);
            }

            protected ITextDataSource TextDataSource => DataSources.FirstOrDefault(d => d is ITextDataSource) as ITextDataSource;

            public void LogCompletion(bool isCancelled, Exception exception, IOnVehicleTestRequestResults testRequestResults)
            {
                try {
                    if (isCancelled)
                        LogApi("Tea2PlusOnVehicleTestRequest.Completion: Cancelled");
                    else if (exception != null)
                        LogException("Tea2PlusOnVehicleTestRequest.Completion", exception);
                    else if (testRequestResults != null)
                        LogOutput("Tea2PlusOnVehicleTestRequest.Completion", (OnVehicleTestRequestResults)testRequestResults);
                } catch {}
            }

            public Executor<IOnVehicleTestRequestResults, IList<Tea2PlusOnVehicleTest>> Executor { set => executor = value; }
            public int Priority { get; set; }
        }

        #region Properties

        public int Priority
        {
            get { return executable.Priority; }
            set { executable.Priority = value; }
        }

        /// <summary>
        /// Stores node.Clone() rather than the caller's instance; null clears the node.
        /// </summary>
        public void SetNode(Tea2PlusNode node)
        {
            AddCopy(node);
        }

        private void AddCopy(Tea2PlusNode node)
        {
            if (node == null) {
                executable.Node = null;
                return;
            }
            executable.Node = (Tea2PlusNode)node.Clone();
        }

        /// <summary>
        /// This is the Executable's own list, not a copy; entries added here are the ones searched
        /// at run time.
        /// </summary>
        public IList<IDataSource> DataSources => executable.DataSources;

        public FilterExpression<ITestFilter> Filter
        {
            get { return executable.Filter; }
            set { executable.Filter = value; }
        }

        public ITestProperties Properties
        {
            get { return executable.Properties; }
            // Null is rejected, and any other value is cast to Tea2PlusTestProperties, so an
            // ITestProperties of another type raises InvalidCastException here.
            set {
                if (value == null) {
                    throw log.Error(new ArgumentNullException("value"));
                }
                executable.Properties = (Tea2PlusTestProperties)value;
            }
        }

        #endregion

        private void ValidateCommand()
        {
            // Init sets no default for Properties, so a request run without setting it fails here.
            if (Properties == null) {
                throw log.Fatal(new InvalidOperationException("Properties must not be null."));
            }

            if (DataSources.Count == 0)
                throw log.Fatal(new InvalidOperationException("DataSource required."));

            // A Binding request needs a node with a NodeName and a non-empty Msw part number; for
            // example, a node whose MswPartnumber is "" passes the null checks and fails at the
            // last one.
            if (Properties.HasFlag(TestProperty.Binding)) {
                if (executable.Node == null) {
                    throw log.Fatal(new InvalidOperationException("Node is required for Binding property."));
                } else if (executable.Node.NodeName == null) {
                    throw log.Error(new InvalidOperationException("Node name in node must not be null."));
                } else if (executable.Node.MswPartnumber == null) {
                    throw log.Error(new InvalidOperationException("Msw partnumber in node must not be null."));
                } else if (executable.Node.MswPartnumber == string.Empty) {
                    throw log.Error(new InvalidOperationException("Msw partnumber in node must not be empty."));
                }
            }
        }
    }
}

/*
 * Holds the shared configuration and execution path for Tea2 parameter requests. Every public
 * property forwards to a field of the inner Executable, so subclasses must create it in their
 * constructors. ExecuteAsync validates the configuration, logs the inputs to the API log, records
 * the concrete request type and hands the work to the Executor built around the Executable.
 * Executable.ExecuteAsync then runs on a thread-pool task. It picks the parameter data source,
 * builds a ParameterRequestTask from the stored settings and drives it to completion. In a finally
 * block it logs how the run ended. Progress reaches the caller as ParameterRequestProgress values
 * produced by ProgressMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2.Tasks;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Task = System.Threading.Tasks.Task;
using ParameterRequestTask = Torronix.ApciPlus.Tea2.Tasks.ParameterRequestTask;

namespace Torronix.ApciPlus.Tea2
{
    public abstract class ParameterRequestBase
    {
        /// <summary>
        /// Wraps the same Executable referenced below, so a setting changed through any property is
        /// seen by the next run.
        /// </summary>
        protected Executor<IParameterResults, IList<Tea2Parameter>> executor;
        internal Executable executable;

        /// <summary>
        /// Defaults to true through the Executable field initializer.
        /// </summary>
        public bool UseParameterCache
        {
            get { return executable.useParameterCache; }
            set
            { executable.useParameterCache = value; }
        }

        public FilterExpression<IParameterFilter> Filter
        {
            get { return executable.filter; }
            set
            { executable.filter = value; }
        }

        /// <summary>
        /// Has no setter, so callers add sources to the returned list. ExecuteAsync rejects an
        /// empty list. The run itself needs at least one entry that implements
        /// IParameterDataSource.
        /// </summary>
        public IList<IDataSource> DataSources
        {
            get { return executable.dataSources; }
        }

        public IConnection Connection
        {
            get { return executable.Connection; }
            set
            { executable.Connection = value; }
        }

        public int Priority { get; set; }

        public IParameterProperties Properties
        {
            get { return executable.Properties; }
            set
            { executable.Properties = value; }
        }

        private static BothLogs log = new BothLogs(new DoubleLog(typeof(VehicleParameterRequest)));
        private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        private static void LogOutput(string callingMethod, IParameterResults result)
        {
            LogApi("{0}: {1}, {2}", callingMethod,
                ApiLogger.FormatWithCount("parameters", result.Select(p => p.Id.Code)),
                ApiLogger.FormatWithCount("errors", result.Errors.Select(e => e.ParameterId.Code)));

            if (result.ParameterContext != null)
            {
                LogApi("     ParameterContext: {0}", result.ParameterContext.ToString(true));
            }
        }

        internal static void LogApi(string format, params object[] args)
        {
            BothLogs.TryLog(() => APILog.API(format, args));
        }

        /// <summary>
        /// Builds one string of data sources, each followed by "; ". Sources A and B give "A; B; ".
        /// It also builds a node string with "; " only between entries, so N1 and N2 give "N1; N2".
        /// This dereferences executable.Properties, so it must run after ValidateCommand has
        /// rejected a null Properties.
        /// </summary>
        private void LogInputsToApiLog(string callingMethod)
        {
            StringBuilder sourcesSb = new StringBuilder();
            foreach (IDataSource dataSource in DataSources)
            {
                sourcesSb.Append(dataSource.GetDescription());
                sourcesSb.Append("; ");
            }

            StringBuilder nodes = new StringBuilder();
            if (executable != null)
            {
                foreach (Tea2Node node in executable.nodes)
                {
                    // The builder is non-empty only after the first node, so the separator is
                    // never added before the first node.
                    if (nodes.ToString() != String.Empty)
                    {
                        nodes.Append("; ");
                    }
                    nodes.Append(node.ToString());
                }
            }

            BothLogs.TryLog(() => APILog.API(callingMethod + ": Filter:{0}, Properties:{1}, Nodes:{2}, abortOnError:{3}",
                    executable.filter, executable.Properties.Flags, nodes, executable.abortOnError));

            BothLogs.TryLog(() => APILog.API("     DataSources:[{0}]", sourcesSb));

            BothLogs.TryLog(() => APILog.API("     ParameterContext:"));

            if (executable != null)
            {
                if (executable.ParameterContext != null)
                {
                    BothLogs.TryLog(() => APILog.API("        Scope: {0}", executable.ParameterContext.Scope));
                    BothLogs.TryLog(() => APILog.API("        RequestedParameters: {0}", executable.ParameterContext.requestedParameters));
                    BothLogs.TryLog(() => APILog.API("        RelatedParameters: {0}", executable.ParameterContext.relatedParameters));
                    BothLogs.TryLog(() => APILog.API("        Relations: {0}", executable.ParameterContext.relations));
                }
                else
                {
                    BothLogs.TryLog(() => APILog.API("        none"));
                }
            }
        }

        /// <summary>
        /// Checks the settings in a fixed order and stops at the first failure. Filter must be a
        /// non-null SingleExpression wrapping a ParameterFilter, PidFilter or PpidFilter.
        /// Properties must be non-null. At least one data source is required. The Value property
        /// needs a Connection. A ParameterContext is allowed only together with Value. Each failure
        /// is logged as fatal and thrown as InvalidOperationException.
        /// </summary>
        private void ValidateCommand()
        {
            if (Filter == null)
            {
                throw log.Fatal(new InvalidOperationException("Filter must not be null."));
            }
            // Composite expressions are rejected here because Executable.ExecuteAsync casts the
            // filter directly to SingleExpression.
            SingleExpression<IParameterFilter> filter = Filter as SingleExpression<IParameterFilter>;
            if (filter == null)
            {
                throw log.Fatal(new InvalidOperationException("Expression must be of type SingleExpression."));
            }
            if (!(filter.FilterObject is ParameterFilter) && !(filter.FilterObject is PidFilter) && !(filter.FilterObject is PpidFilter))
            {
                throw log.Fatal(new InvalidOperationException("Filter in expression must be of type ParameterFilter/PidFilter/PpidFilter."));
            }
            if (Properties == null)
            {
                throw log.Fatal(new InvalidOperationException("Properties must not be null."));
            }
            if (DataSources.Count == 0)
            {
                throw log.Fatal(new InvalidOperationException("DataSource required."));
            }
            if (Properties.HasFlag(ParameterProperty.Value) && Connection == null)
            {
                throw log.Fatal(new InvalidOperationException("Connection is required for Value property."));
            }
            if (!Properties.HasFlag(ParameterProperty.Value) && executable.ParameterContext != null)
            {
                throw log.Fatal(new InvalidOperationException("ValidationContext requires property Value."));
            }
        }

        /// <summary>
        /// Validation runs before input logging, because logging reads Properties.Flags. Validation
        /// errors are thrown synchronously from this call rather than through the returned task.
        /// They are written to the API log and rethrown with throw so the stack trace is kept.
        /// Failures inside the run surface through the returned task.
        /// </summary>
        public Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress> progress, CancellationToken cancellationToken)
        {
            try
            {
                ValidateCommand();
                ProgressAdapter<ParameterRequestProgress> progressAdapter = new ProgressAdapter<ParameterRequestProgress>(progress, ProgressMapper);
                LogInputsToApiLog($"{this.GetType()}.ExecuteAsync");
                // Records the concrete subclass type on the Executable before the run starts.
                executable.executionType = this.GetType();
                return executor.RunAsync<Progress>(cancellationToken, progressAdapter);
            }
            catch (Exception e)
            {
                BothLogs.TryLog(() => APILog.API("{0}.ExecuteAsync: Exception:{1}", GetType(), e));
                throw;
            }
        }

        /// <summary>
        /// Runs with no cancellation, otherwise the same as the full overload.
        /// </summary>
        public Task<IParameterResults> ExecuteAsync(IProgress<ParameterRequestProgress> progress)
        {
            return ExecuteAsync(progress, CancellationToken.None);
        }

        /// <summary>
        /// Passes a null progress sink to the full overload.
        /// </summary>
        public Task<IParameterResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<IParameterResults> ExecuteAsync()
        {
            return ExecuteAsync(null, CancellationToken.None);
        }

        /// <summary>
        /// Converts the partial results only when they are a List&lt;Tea2Parameter&gt;, copying
        /// each element into a new List&lt;IParameter&gt;. Any other object, or null, gives null
        /// partial results. The percentage is copied unchanged.
        /// </summary>
        private static ParameterRequestProgress ProgressMapper((Progress progress, object partialResults) touple)
        {
            Progress progress = touple.progress;
            List<Tea2Parameter> tmp = touple.partialResults as List<Tea2Parameter>;
            List<IParameter> partialResults = null;
            if (tmp != null)
            {
                partialResults = tmp.Cast<IParameter>().ToList();
            }
            return new ParameterRequestProgress(partialResults, progress.Percentage);
        }

        /// <summary>
        /// Holds the request settings as plain fields that the outer request's properties read and
        /// write. It also performs the actual run.
        /// </summary>
        internal class Executable : IExecutable<IParameterResults, IList<Tea2Parameter>>
        {
            private readonly ParameterRequestBase request;
            public IParameterProperties Properties;
            public FilterExpression<IParameterFilter> filter;
            public bool abortOnError;
            internal ParameterContext ParameterContext;
            public Type executionType;
            public IList<IDataSource> dataSources = new List<IDataSource>();
            /// <summary>
            /// Starts empty, and SetNode replaces it with a single cloned node.
            /// </summary>
            public List<Tea2Node> nodes = new List<Tea2Node>();
            public bool useParameterCache = true;

            public Executable(ParameterRequestBase request)
            {
                this.request = request;
            }

            /// <summary>
            /// Passes the token to Task.Run, so a token already cancelled before the task starts
            /// cancels it without running the body. The exception is captured before being
            /// rethrown, so the finally block can log it. On failure, results stays null.
            /// </summary>
            public Task<IParameterResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
            {
                return Task.Run<IParameterResults>(() =>
                {
                    Exception exception = null;
                    ParameterResults results = null;
                    try
                    {
                        // Takes the first IParameterDataSource in list order. Any other data
                        // sources are ignored by this run.
                        IParameterDataSource parameterDataSource = dataSources.FirstOrDefault(dataSource => dataSource is IParameterDataSource) as IParameterDataSource;
                        if (parameterDataSource == null)
                        {
                            throw new ArgumentException("No data source of type Tea2.IParameterDataSource is supplied.", "DataSources");
                        }
                        // A null filter casts to null, so the null-conditional gives a null filter
                        // object instead of throwing. ValidateCommand has already rejected a null
                        // filter on the public path.
                        IParameterFilter parameterFilter = ((SingleExpression<IParameterFilter>)filter)?.FilterObject;
                        ParameterRequestTask task = new ParameterRequestTask(nodes, Properties, parameterFilter, parameterDataSource, Connection, abortOnError, ParameterContext, useParameterCache, 0);
                        // Only a ProgressAdapter<ParameterRequestProgress> reaches the driver. Any
                        // other IProgress implementation becomes null here.
                        ProgressAdapter<ParameterRequestProgress> progressAdapter = progress as ProgressAdapter<ParameterRequestProgress>;
                        using (TaskDriver<ParameterRequestProgress> driver = new TaskDriver<ParameterRequestProgress>(task, cancellationToken, progressAdapter))
                        {
                            driver.Execute();
                            // The result is read inside the using block, before the driver is
                            // disposed.
                            results = task.GetResult();
                        }
                    }
                    catch (Exception e)
                    {
                        exception = e;
                        throw;
                    }
                    finally
                    {
                        // Runs on success, failure and cancellation alike, so every run ends with
                        // one completion check.
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, results);
                    }
                    return results;
                }, cancellationToken);
            }

            /// <summary>
            /// Picks a log prefix from the runtime type of the owning request. The cases are
            /// checked in order: cancellation first, then an exception, then non-null results. A
            /// cancelled run that also threw logs only "Cancelled", and a run with neither an
            /// exception nor results logs nothing. Every exception is swallowed, because this runs
            /// in a finally block and a logging failure would otherwise replace the run's own
            /// result or exception.
            /// </summary>
            public void LogCompletion(bool isCancelled, Exception exception, ParameterResults parameterResults)
            {
                try
                {
                    string logMsg = "";
                    if (request is ParameterRequest)
                    {
                        logMsg = "ParameterRequest.Completion: ";
                    }
                    else if (request is VehicleParameterRequest)
                    {
                        logMsg = "VehicleParameterRequest.Completion: ";
                    }
                    else
                    {
                        logMsg = "ParameterRequestBase.Completion: ";
                    }

                    if (isCancelled)
                    {
                        BothLogs.TryLog(() => APILog.API(logMsg + "Cancelled", GetType()));
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() => APILog.API(logMsg + "Result: No Parameters, Exception: {0}", exception.Message));
                    }
                    else if (parameterResults != null)
                    {
                        BothLogs.TryLog(() => APILog.API(logMsg + "Result: {0} parameters", parameterResults.Count));
                    }
                }
                catch { }
            }

            public Executor<IParameterResults, IList<Tea2Parameter>> Executor { get; set; }
            public IConnection Connection { get; set; }
        }
    }
}

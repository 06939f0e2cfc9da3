using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using Torronix.ApciPlus.Logging;
using System.Linq;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2.Tasks;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using ParameterMonitoringTask = Torronix.ApciPlus.Tea2.Tasks.ParameterMonitoringTask;

namespace Torronix.ApciPlus.Tea2
{
	/// <summary>Command to monitor one or more <see cref="IParameter">Parameters</see>.</summary>
	public class ParameterMonitoring : ICommand
	{
		internal static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterMonitoring)));

		private ParameterMonitoring.Executable executable;

		private Executor<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>> executor;

		/// <summary>Creates a new instance of the Tea2ParameterMonitoring class.</summary>
		public ParameterMonitoring()
		{
			using (log.privateLog.Constructor())
			{
				// Both constructors share Init, so executable and executor exist before Connection
				// is stored into executable.
				Init(null);
			}
		}

		/// <summary>Creates a new instance of the Tea2ParameterMonitoring class and attaches a connection to it.</summary>
		/// <param name="connection">The connection.</param>
		public ParameterMonitoring(IConnection connection)
		{
			using (log.privateLog.Constructor())
			{
				Init(connection);
			}
		}

		private void Init(IConnection connection)
		{
			executable = new Executable();
			executor = new Executor<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>>(executable);
			Connection = connection;
		}

		#region ICommand<Tea2ParameterMonitoringResult> Members

		public int Priority
		{
			get { return executable.Priority; }
			set { executable.Priority = value; }
		}

		public Task<IParameterMonitoringResult> ExecuteAsync(IProgress<MonitoringProgress> progress, CancellationToken cancellationToken)
		{
			StringBuilder sbParameters;
			try
			{
				// Validation runs before anything else. A missing Connection, a missing Node or a
				// parameter without a value throws InvalidOperationException here, and the catch
				// below logs it and rethrows.
				ValidateCommand();

				sbParameters = new StringBuilder();
				// Building the parameter list is only for the API log. A failure here, such as a
				// null Parameters list or a null entry, is swallowed and an empty string is logged
				// instead.
				try
				{
					foreach (var p in executable.parameters)
					{
						if (sbParameters.Length > 0)
						{
							sbParameters.Append("; ");
						}

						sbParameters.Append(p.Id.Code);
					}
				}
				catch (Exception)
				{
					sbParameters = new StringBuilder("");
				}

				// Progress is reported as (Progress, object) pairs and mapped here to
				// MonitoringProgress. The object part is expected to be the sample dictionary.
				var tea2ParameterProgress = new ProgressAdapter<MonitoringProgress>(progress, ProgressMapper);
				BothLogs.TryLog(() =>
					APILog.API(
						"Tea2ParameterMonitoring.ExecuteAsync: Connection = {0}, MonitoringInterval = {1}, Node = {2}, Parameters = {3}, Priority = {4}",
						ApiLogger.MaybeNull(executable.Connection), executable.MonitoringInterval, ApiLogger.MaybeNull(executable.Node), sbParameters,
						executable.Priority)
				);
				return executor.RunAsync<Progress>(cancellationToken, tea2ParameterProgress);
			}
			catch (Exception ex)
			{
				BothLogs.TryLog(() => APILog.API("Tea2ParameterMonitoring.ExecuteAsync: Exception:{0}", ex));
				throw;
			}
		}

		public Task<IParameterMonitoringResult> ExecuteAsync(IProgress<MonitoringProgress> progress)
		{
			return ExecuteAsync(progress, default(CancellationToken));
		}

		public Task<IParameterMonitoringResult> ExecuteAsync(CancellationToken cancellationToken)
		{
			return ExecuteAsync(null, cancellationToken);
		}

		public Task<IParameterMonitoringResult> ExecuteAsync()
		{
			return ExecuteAsync(null, default(CancellationToken));
		}


		private static MonitoringProgress ProgressMapper((Progress, object) touple)
		{
			Progress progress = touple.Item1;
			// If the second item is not a Dictionary<IParameter, MonitorSample>, the "as" cast
			// passes null into MonitoringProgress.
			return new MonitoringProgress(touple.Item2 as Dictionary<IParameter, MonitorSample>, progress.Percentage);

		}

		private void ValidateCommand()
		{
			if (Connection == null)
			{
				throw log.Fatal(new InvalidOperationException("Connection must not be null."));
			}

			if (Node == null)
			{
				throw log.Fatal(new InvalidOperationException("Node must not be null."));
			}

			foreach (IParameter parameter in Parameters)
			{
				if (parameter.Value == null)
				{
					throw log.Fatal(new InvalidOperationException(string.Format("Parameter {0} has no value.", parameter.Id.Code)));
				}
			}
		}

		/// <summary>
		/// Stops a currently running monitoring.
		/// If Priority for the current monitoring is lower or the same as this one,
		/// the current monitoring will stop immediatly.
		/// If Priority for the current monitoring is higher than this one,
		/// this monitoring will be put on queue and will be reactivated once the higher
		/// priority monitoring is completed or until this one's Stop is called.
		/// </summary>
		public void Stop()
        {
			// false means a plain stop, not a cancel. If the task has not been created within the
			// timeout, Executable.Stop throws.
			executable.Stop(false);
		}
		/// <summary>The connection.</summary>
		public IConnection Connection
		{
			get { return executable.Connection; }
			set { executable.Connection = value; }
		}

		/// <summary>The parameters.</summary>
		public List<IParameter> Parameters
		{
			get { return executable.parameters; }
			set { executable.parameters = value; }
		}

		/// <summary>The interval of the monitoring in seconds.</summary>
		public uint MonitoringInterval
		{
			get { return executable.MonitoringInterval; }
			set { executable.MonitoringInterval = value; }
		}

		/// <summary>As the tea-requests are synchronized with eachother, this could mean that 
		/// some parameter requests could take up to 10 seconds. This means that the resolution
		/// of the sample rate is quite rough if the requests are performed using normal processing
		/// priority. Setting this property to <code>True</code> adds a small synchronization overhead
		/// that guarantees a high-priority processing of the associated request without having to wait
		/// for all other synchronized requests to be processed first. Use this only for a few messages
		/// that really needs the improved resolution since it could reduce the overall performance of
		/// the communication.</summary>
		public bool IsRequestSynchronizationOn
		{
			get { return executable.IsRequestSynchronizationOn; }
			set { executable.IsRequestSynchronizationOn = value; }
		}

		/// <summary>
		/// To limit the load for each data message transmission a minimum value can 
		/// be defined to prevent the execution time between the requests to be too fast.
		/// </summary>
		public static uint MinimumTimeBetweenRequests { get; set; }

		/// <summary>
		/// If true, results are reported even if there is no new sample from the connenction.
		/// If false, results are only reported if new samples are received from the connenction.</summary>
		public bool AlwaysReportProgress
		{
			get { return executable.alwaysReportProgress; }
			set { executable.alwaysReportProgress = value; }
		}

		/// <summary>
		/// If true, results are read from reporting of progress and is added to the parameter histories before reporting the end result of this command.
		/// This is a slow procedure that should only be used if "ReportCompleteHistoryOnCompletion" is actively requested.
		/// </summary>
		public bool ReportCompleteHistoryOnCompletion
		{
			get { return executable.reportCompleteHistoryOnCompletion; }
			set { executable.reportCompleteHistoryOnCompletion = value; }
		}

		/// <summary>
		/// The node to use.
		/// </summary>
		public INode Node
		{
			get { return executable.Node; }
			set { executable.Node = value; }
		}

		/// <summary>
		/// Get the copies of the histories that will be downloaded at a repoll or cancellation of this command
		/// </summary>
		/// <returns>A list of the current parameter histories or an empty list if this feature is not in use.</returns>
		public ReadOnlyCollection<ParameterHistory> GetCurrentParametersHistories()
		{
			// The cast holds while histories is a List, as Executable makes one on every run. The
			// histories are filled inside ExecuteAsync, so the collection is empty until monitoring
			// starts.
			return ((List<ParameterHistory>)executable.histories).AsReadOnly();
		}

		#endregion

		private sealed class Executable : IExecutable<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>>
		{
			internal List<IParameter> parameters = new List<IParameter>();
			internal IList<ParameterHistory> histories = new List<ParameterHistory>();
			internal IConnection Connection;
			internal uint MonitoringInterval;
			/// <summary>
			/// Set once the monitoring task exists. Stop waits on it so that it never reaches a
			/// null Task.
			/// </summary>
			internal ManualResetEvent taskCreated = new ManualResetEvent(false);
			/// <summary>
			/// Stop waits this long, 1000 ms, for the task to be created before it gives up.
			/// </summary>
			internal int WaitForCreationTimeoutMs = 1000;
			internal Executor<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>> executor;

			private IApciService service;
			public bool alwaysReportProgress = false;
			public bool reportCompleteHistoryOnCompletion = true;

			public ParameterMonitoringTask Task { get; set; }

			public Task<IParameterMonitoringResult> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
			{
				return System.Threading.Tasks.Task.Run<IParameterMonitoringResult>(() =>
				{
					Exception exception = null;
					ParameterMonitoringResult parameterMonitoringResult = null;
					try
					{
						cancellationToken.ThrowIfCancellationRequested();

						// Histories start from a fresh list on every run, so each run holds one
						// history per parameter and an earlier run's result keeps its own.
						histories = new List<ParameterHistory>();
						foreach (IParameter parameter in parameters)
						{
							histories.Add(
								new ParameterHistory(parameter, alwaysReportProgress, reportCompleteHistoryOnCompletion));
						}
						service = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);
						Task = new ParameterMonitoringTask(histories, Node, MonitoringInterval,
							IsRequestSynchronizationOn, Priority, service, Connection);
						// The event is signalled only after Task has been assigned, so a Stop that
						// is waiting sees the new task.
						taskCreated.Set();
						// The driver is disposed when the task completes, fails or is cancelled.
						using (var driver = new TaskDriver<MonitoringProgress>(Task, cancellationToken, (object)progress as ProgressAdapter<MonitoringProgress>))
						{
							driver.Execute();
							parameterMonitoringResult = Task.GetResult();
						}
					}
					catch (Exception e)
					{
						exception = e;
						// The exception is kept so that LogCompletion can report it. The throw
						// itself is passed on to the caller's awaited task.
						throw;
					}
					finally
					{
						// This always runs. Cancellation is reported ahead of any error, and a
						// result is logged only when there was no error.
						LogCompletion(cancellationToken.IsCancellationRequested, exception, parameterMonitoringResult);
					}
					return parameterMonitoringResult;
				}, cancellationToken);
			}

			public void LogCompletion(bool isCancelled, Exception exception, IParameterMonitoringResult parameterMonitoringResult)
			{
				// Logging failures are swallowed so that completion logging never replaces the
				// real outcome or exception.
				try
				{
					if (isCancelled)
					{
						BothLogs.TryLog(() => APILog.API("ParameterMonitoring.Completion: Cancelled"));
					}
					else if (exception != null)
					{
						BothLogs.TryLog(() => APILog.API("ParameterMonitoring.Completion: Error: {0} ", exception.Message));
					}
					else if (parameterMonitoringResult != null)
					{
						BothLogs.TryLog(() => APILog.API("ParameterMonitoring.Completion: Result:{0} Logged Parameters", parameterMonitoringResult.Count()));
					}
				}
				catch
				{
				}
			}

			public Executor<IParameterMonitoringResult, Dictionary<IParameter, MonitorSample>> Executor
			{
				set { executor = value; }
			}

			public INode Node { get; set; }

			public int Priority { get; set; }

			public bool IsRequestSynchronizationOn { get; set; }

			public void Stop(bool isCancel)
			{
				// With isCancel set, Stop goes ahead even after a timeout. Task may then still be
				// null.
				bool hasBeenCreated = taskCreated.WaitOne(WaitForCreationTimeoutMs, false);
				if (!isCancel && !hasBeenCreated)
				{
					throw log.Error(new InvalidOperationException("Stop must not be called before ExecuteAsync."));
				}
				Task.Stop(isCancel);
			}
		}
	}
}

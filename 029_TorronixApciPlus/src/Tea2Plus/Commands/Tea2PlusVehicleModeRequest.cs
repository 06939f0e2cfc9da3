/*
 * Lets a caller run a vehicle-mode request asynchronously on one connection and get its results.
 * ExecuteAsync checks that a connection is set, wraps the caller's progress reporter, and starts
 * the executor built around a private Executable. The Executable holds the connection and priority
 * that the public properties read and write. It runs a VehicleModeTask on the thread pool, using
 * the ISO 14229 services and tester address looked up for that connection, and drives it to a
 * result with a TaskDriver. Each run that starts logs one completion line: cancelled, error, or
 * result count.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Results;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest;
using Torronix.ApciPlus.Architecture.Results;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2Plus.Commands
{
public class Tea2PlusVehicleModeRequest : IMonitorable, ICommand
{
	private static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));
	private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusVehicleModeRequest)));
	/// <summary>
	/// Stores the connection and priority for the command; the public Connection and Priority
	/// properties only forward to it.
	/// </summary>
	private Executable executable;
	private Executor<IResults, IList<VehicleModeResult>> executor;

	public Tea2PlusVehicleModeRequest()
	{
		using (log.privateLog.Constructor())
		{
			Init(null);
		}
	}

	public Tea2PlusVehicleModeRequest(IConnection connection)
	{
		using (log.privateLog.Constructor())
		{
			Init(connection);
		}
	}

	private void Init(IConnection connection)
	{
		// The executable must be created before Connection is assigned, because the Connection
		// setter writes through to it.
		executable = new();
		executor = new(executable);
		Connection = connection;
	}

	public override string ToString()
	{
		if (Connection != null)
		{
			return string.Format("Tea2PlusVehicleModeRequest [{0}]", Connection);
		}
		else
		{
			return "Tea2PlusVehicleModeRequest";
		}
	}

	/// <summary>
	/// Connection to vehicle this command applies to
	/// </summary>
	public IConnection Connection
	{
		get { return executable.Connection; }
		set { executable.Connection = value; }
	}

	/// <summary>
	/// The priority in the vehicle command queue.
	/// Make sure to use LowestPriority, MediumPriority or HighPriority
	/// </summary>
	public int Priority
	{
		get { return executable.Priority; }
		set { executable.Priority = value; }
	}

	public Task<IResults> ExecuteAsync(IProgress<VehicleModeRequestProgress> progress, CancellationToken cancellationToken)
	{
		try
		{
			// Validation runs before the executor starts, so a missing connection throws directly
			// from ExecuteAsync after being logged, rather than faulting the returned task.
			ValidateCommand();
			// The shorter overloads pass a null progress, and the adapter is still built;
			// ProgressMapper turns the raw (Progress, data) pairs into VehicleModeRequestProgress.
			var progressAdapter = new ProgressAdapter<VehicleModeRequestProgress>(progress, ProgressMapper);
			BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleModeRequest.ExecuteAsync:"));
			return executor.RunAsync(cancellationToken, progressAdapter);
		}
		catch (Exception e)
		{
			BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleModeRequest.ExecuteAsync: Exception:{0}", e));
			throw;
		}
	}

	public Task<IResults> ExecuteAsync(IProgress<VehicleModeRequestProgress> progress) { return ExecuteAsync(progress, CancellationToken.None); }
	public Task<IResults> ExecuteAsync(CancellationToken cancellationToken) { return ExecuteAsync(null, cancellationToken); }
	public Task<IResults> ExecuteAsync() { return ExecuteAsync(null, CancellationToken.None); }

	private static VehicleModeRequestProgress ProgressMapper((Progress progress, object data) arg)
	{
		Progress p = arg.progress;
		// Data that is not an IList<VehicleModeResult> becomes null, and a null Progress reports
		// 0; for example, (null, list) yields the list at 0 percent.
		return new VehicleModeRequestProgress(arg.data as IList<VehicleModeResult>, p?.Percentage ?? 0);
	}

	public TimeMonitor Monitor
	{
		get { return executor.Monitor; }
	}

	private void ValidateCommand()
	{
		if (executable.Connection == null) throw log.Fatal(new InvalidOperationException("Connection must not be null."));
	}

	private sealed class Executable : IExecutable<IResults, IList<VehicleModeResult>>
	{
		public Executor<IResults, IList<VehicleModeResult>> Executor { get; set; }
		public int Priority { get; set; }
		public IConnection Connection { get; set; }

		public Task<IResults> ExecuteAsync<T>(CancellationToken cancellationToken, IProgress<(T, object)> progress = null)
		{
			// The token is also given to Task.Run, so if it is already cancelled the delegate
			// never runs and no completion is logged.
			return Task.Run(() =>
			{
				IResults results = null;
				Exception err = null;
				try
				{
					var task = new VehicleModeTask(
								Tea2PlusContext.CommunicationBroker.GetIso14229Internal(Connection),
								ConnectionToAddress<TesterAddress>.Instance.Get(Connection),
								Priority)
					{
						TimeMonitor = Executor.Monitor
					};

					// The progress is cast back to the adapter that ExecuteAsync built; any other
					// progress type becomes null here.
					using (var driver = new TaskDriver<VehicleModeRequestProgress>(task, cancellationToken, progress as ProgressAdapter<VehicleModeRequestProgress>))
					{
						driver.Execute();
						results = task.GetResult();
					}

					return results;
				}
				catch (Exception e)
				{
					// The exception is kept so the finally block can log it; it is still rethrown
					// so the returned task faults.
					err = e;
					throw;
				}
				finally
				{
					// LogCompletion checks cancellation first, so a run whose token was cancelled
					// logs as cancelled even if it also threw or produced results.
					LogCompletion(cancellationToken.IsCancellationRequested, err, results);
				}
			}, cancellationToken);
		}

		private void LogCompletion(bool isCancelled, Exception exception, IResults results)
		{
			// Any failure while logging is swallowed, so it cannot replace the task's result or
			// its original exception.
			try
			{
				if (isCancelled)
				{
					BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleModeRequest.Completion: Cancelled"));
				}
				else if (exception != null)
				{
					BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleModeRequest.Completion: Error: {0}", exception.Message));
				}
				else if (results != null)
				{
					BothLogs.TryLog(() => APILog.API("Tea2PlusVehicleModeRequest.Completion: Result:{0} vehicle mode results.", results.Count));
				}
			}
			catch
			{
				// ignored
			}
		}
	}
}
}

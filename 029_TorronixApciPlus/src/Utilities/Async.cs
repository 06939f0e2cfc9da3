/*
 * Runs a command object asynchronously and keeps its outcome and timing. Executor wraps an
 * IExecutable and links itself back into it. RunAsync clocks a start point and calls ExecuteAsync.
 * A continuation on the returned task then sets the state of the shared ExclusiveTask to
 * cancelled, failed or completed. It then clocks the end point and rethrows any failure to the
 * caller. ExclusiveTask keeps that state under its own lock, so the continuation and external
 * CancelAsync calls can both update it.
 */
using System;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Utilities
{
    public static partial class Async
    {
        private static PrivateLog log = new PrivateLog(typeof(Async));

        public interface IExecutable<Result, IProgressItem> where IProgressItem : class where Result : class
        {
            /// <summary>
            /// An implementation may return null to signal that the work already finished
            /// synchronously; RunWorkerAsync treats that as a successful completion with a default
            /// result.
            /// </summary>
            System.Threading.Tasks.Task<Result> ExecuteAsync<T>(System.Threading.CancellationToken cancellationToken, IProgress<(T id, object? progress)>? progress = null);
            Executor<Result, IProgressItem>? Executor { set; }
        }

        public class Executor<Result, IProgressItem> : IExecutor, IMonitorable where IProgressItem : class where Result : class
        {
            public ExclusiveTask Task { get; } = new ExclusiveTask();

            public Executor(IExecutable<Result, IProgressItem> executable)
            {
                Executable = executable;
                // The constants below use point indices 0 and 1 and duration index 0 of this
                // monitor.
                Monitor = new TimeMonitor(2, 1, "Command");
                Monitor.SetName(PointBeforeExecute, "Command Execute");
                // Gives the executable a back reference to the executor that wraps it.
                executable.Executor = this;
            }

            public IExecutable<Result, IProgressItem> Executable { get; }

            const int PointBeforeExecute = 0;
            const int PointAfterExecute = 1;
            const int DurationExecute = 0;

            public System.Threading.Tasks.Task<Result> RunAsync<T>(System.Threading.CancellationToken cancellationToken, IProgress<(T id, object? progress)>? progress = null)
            {
                // The start point is clocked only while monitoring is on; ConcludeAsyncOperation
                // clocks the matching end point under the same condition.
                if (Monitor.IsOn)
                    Monitor.Clock(PointBeforeExecute);
                return RunWorkerAsync(cancellationToken, progress);
            }

            public void CancelAsync()
            {
                Task.Cancel();
            }

            public TimeMonitor Monitor { get; private set; }

            public void AddMonitoring(TimeMonitor monitor)
            {
                // Monitor is replaced by the result of TimeMonitor's + operator on the current and
                // the given monitor.
                Monitor += monitor;
            }

            private System.Threading.Tasks.Task<Result> RunWorkerAsync<T>(System.Threading.CancellationToken cancellationToken, IProgress<(T id, object? progress)>? progress = null)
            {
                try
                {
                    System.Threading.Tasks.Task<Result>? cmdTask = null;
                    // This throw is caught by the handler below, which marks the task failed, logs
                    // the error and rethrows.
                    if (Executable == null)
                    {
                        throw new InvalidOperationException("No executable has been set on Executor.");
                    }
                    cmdTask = Executable.ExecuteAsync(cancellationToken, progress);

                    // With no task to wait on, the operation is concluded right away. The state
                    // becomes Completed unless it was already cancelled, and the caller gets a
                    // completed task holding the default result.
                    if (cmdTask is null)
                    {
                        // Execution of the command is not async - command is done by now.
                        ConcludeAsyncOperation(null, default(Result)!);
                        return System.Threading.Tasks.Task.FromResult(default(Result)!);
                    }
                    // Chain a continuation to the execution of the command, but which runs within the same (UI) thread...
                    return cmdTask.ContinueWith(delegate (System.Threading.Tasks.Task<Result> t)
                    {
                        Exception? exception = null;
                        Result result = default(Result)!;

                        // Cancellation is checked first, then a fault; t.Result is read only when
                        // the task ran to completion, so reading it cannot throw.
                        if (t.IsCanceled)
                        {
                            Task.Cancel();
                        }
                        else if (t.IsFaulted)
                        {
                            // Flatten collapses nested AggregateExceptions, and InnerException
                            // takes the first real exception. This is what gets logged and
                            // rethrown below.
                            exception = t.Exception?.Flatten().InnerException;
                            // ConcludeAsyncOperation calls Fail again for the same exception;
                            // setting the same state twice has no further effect.
                            Task.Fail();
                            log.Error(exception);
                        }
                        else
                        {
                            result = t.Result;
                            Task.Complete();
                        }
                        ConcludeAsyncOperation(exception, result);

                        // If there has been an exception, now re-throw it...
                        if (exception is not null)
                        {
                            throw exception;
                        }
                        // The continuation is not given cancellationToken, so this code always runs
                        // once the command has ended; a cancelled command still ends cancelled.
                        return t.IsCanceled ? t : System.Threading.Tasks.Task.FromResult(result);
                    }, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously, System.Threading.Tasks.TaskScheduler.Current).Unwrap();
                }
                catch (Exception ex)
                {
                    // Reached when ExecuteAsync itself throws before returning a task. In that
                    // case ConcludeAsyncOperation is not called, so no end point is clocked.
                    Task.Fail();
                    log.Error(ex);
                    throw;
                }
            }

            private void ConcludeAsyncOperation(Exception? exception, Result result)
            {
                // Obvious progress of this command...
                if (exception is not null)
                {
                    Task.Fail();
                }
                else if (!Task.IsCancelled)
                {
                    Task.Complete();
                }
                if (Monitor.IsOn)
                {
                    Monitor.Clock(PointAfterExecute);
                    // Passes the start point, the duration slot and the end point indices to the
                    // monitor after clocking the end.
                    Monitor.Add(PointBeforeExecute, DurationExecute, PointAfterExecute);
                }
            }
        }

        public class ExclusiveTask
        {
            /// <summary>
            /// Starts as Completed. Each setter overwrites the state under the lock, so whichever
            /// of Complete, Cancel or Fail runs last wins.
            /// </summary>
            private TaskState state = TaskState.Completed;
            private readonly object syncObject = new object();

            public void Complete()
            {
                lock (syncObject)
                {
                    state = TaskState.Completed;
                }
            }

            public void Cancel()
            {
                lock (syncObject)
                {
                    state = TaskState.Cancelled;
                }
            }

            public void Fail()
            {
                lock (syncObject)
                {
                    state = TaskState.Failed;
                }
            }

            public bool IsCancelled
            {
                get
                {
                    lock (syncObject)
                    {
                        return state == TaskState.Cancelled;
                    }
                }
            }

            public enum TaskState
            {
                Active,
                Cancelled,
                Completed,
                Failed
            }
        }
    }
}

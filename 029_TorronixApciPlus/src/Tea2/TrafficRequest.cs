/*
 * Measures bus traffic over a timed window. It starts MID monitoring on an APCI connection and
 * waits DurationMs in small sleep steps while reporting progress and honouring cancellation. It
 * then reads the per-MID message counts, stops monitoring and returns the counts as
 * TrafficRequestResults. The public class keeps connection, duration and priority in an inner
 * Executable run by an Executor. ExecuteAsync checks that a connection is set before starting, and
 * the executable logs how each run ended.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.TrafficRequest;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Progress = Torronix.ApciPlus.Architecture.Tasks.Progress;
using Task = System.Threading.Tasks.Task;

namespace Torronix.ApciPlus.Tea2
{
    public class TrafficRequest : ICommand
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(TrafficRequest)));
        static readonly BothLogs APILog = new BothLogs(new DoubleLog("API"));

        /// <summary>
        /// Both fields are assigned by Init, which each constructor calls, so they exist before any
        /// property touches them.
        /// </summary>
        private TrafficRequest.Executable executable;
        private Executor<ITrafficRequestResults, TrafficRequest> executor;

        public TrafficRequest(IConnection connection)
        {
            Init(connection);
        }

        public TrafficRequest()
        {
            Init(null);
        }

        private void Init(IConnection? connection)
        {
            using (log.privateLog.Constructor())
            {
                executable = new Executable();
                executor = new Executor<ITrafficRequestResults, TrafficRequest>(executable);
                // A null connection is not written, which leaves the executable's Connection null
                // so that ValidateCommand rejects the run.
                if (connection != null)
                {
                    Connection = connection;
                }
            }
        }

        public int Priority
        {
            get => executable.Priority;
            set => executable.Priority = value;
        }

        public Task<ITrafficRequestResults> ExecuteAsync(IProgress<TrafficRequestProgress>? progress,
            CancellationToken cancellationToken)
        {
            try
            {
                var progressAdapter = new ProgressAdapter<TrafficRequestProgress>(progress, ProgressMapper);
                // Validation runs before the API log line, so a run rejected for a missing
                // connection appears only in the exception branch below.
                ValidateCommand();
                BothLogs.TryLog(() =>
                {
                    APILog.API($"{nameof(TrafficRequest)}." +
                                $"{nameof(ExecuteAsync)}:");
                });
                return executor.RunAsync(cancellationToken, progressAdapter);
            }
            catch (Exception ex)
            {
                // Logs the whole exception object, not only its message, then rethrows it
                // unchanged.
                BothLogs.TryLog(() =>
                {
                    APILog.API($"{nameof(TrafficRequest)}." +
                                $"{nameof(ExecuteAsync)}: " +
                                $"{nameof(Exception)}:" + "{0}", ex);
                });

                throw;
            }
        }

        public Task<ITrafficRequestResults> ExecuteAsync(IProgress<TrafficRequestProgress>? progress)
        {
            return ExecuteAsync(progress, CancellationToken.None);
        }

        public Task<ITrafficRequestResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            return ExecuteAsync(null, cancellationToken);
        }

        public Task<ITrafficRequestResults> ExecuteAsync()
        {
            return ExecuteAsync(null, CancellationToken.None);
        }

        /// <summary>
        /// Uses only the percentage and ignores the object part of the report; Traffic's only
        /// report passes null there.
        /// </summary>
        private static TrafficRequestProgress ProgressMapper((Progress, object?) touple)
        {
            return new TrafficRequestProgress(touple.Item1.Percentage);
        }

        private void ValidateCommand()
        {
            if (executable.Connection == null)
            {
                // The exception is passed through log.Fatal, and that call's return value is what
                // gets thrown.
                throw log.Fatal(new InvalidOperationException($"{nameof(Connection)} must not be null."));
            }
        }

        public IConnection? Connection
        {
            get => executable.Connection;
            set => executable.Connection = value;
        }

        public int DurationMs
        {
            get => executable.DurationMs;
            set => executable.DurationMs = value;
        }

        private sealed class Executable : IExecutable<ITrafficRequestResults, TrafficRequest>
        {
            private Executor<ITrafficRequestResults, TrafficRequest> executor;

            public IConnection? Connection;
            /// <summary>
            /// Defaults to 1000 ms, which gives 10 ms sleep steps. A value of 0 or less never
            /// enters the wait loop, so the counts are read right after monitoring starts.
            /// </summary>
            public int DurationMs = 1000;

            public Task<ITrafficRequestResults> ExecuteAsync<T>(CancellationToken cancellationToken, 
                IProgress<(T, object?)>? progress = null)
            {
                // The token goes to Task.Run as well, so a token cancelled before start ends the
                // task without running the body or logging completion.
                return Task.Run<ITrafficRequestResults>(() =>
                {
                    Exception? exception = null;
                    TrafficRequestResults? trafficRequestResults = null;
                    try
                    {
                        cancellationToken.ThrowIfCancellationRequested();

                        // Progress reaches Traffic only if it is the
                        // ProgressAdapter<TrafficRequestProgress> created by the outer
                        // ExecuteAsync; otherwise Traffic gets null and reports nothing.
                        trafficRequestResults = Traffic(
                            progress as ProgressAdapter<TrafficRequestProgress>, cancellationToken);

                        return trafficRequestResults;
                    }
                    catch (Exception ex)
                    {
                        exception = ex;
                        throw;
                    }
                    finally
                    {
                        LogCompletion(cancellationToken.IsCancellationRequested, exception, trafficRequestResults);
                    }
                }, cancellationToken);
            }

            private TrafficRequestResults Traffic(ProgressAdapter<TrafficRequestProgress>? progressAdapter, 
                CancellationToken cancellationToken)
            {
                IApciService communication = Tea2PlusContext.CommunicationBroker.GetApciCommunication(Connection);
                // Monitoring must be active during the wait; it is stopped both when the window
                // ends and when the run is cancelled.
                communication.StartMonitoringMids();
                // Uses integer division: 1000 ms gives 10 ms steps and 250 ms gives 2. Anything
                // under 100 gives 0, which turns each sleep into a bare yield.
                int stepDurationMs = DurationMs / 100;
                DateTime start = DateTime.Now;
                // The loop is bounded by elapsed wall-clock time rather than by a step count, so
                // sleep overshoot reduces the number of iterations instead of lengthening the
                // window.
                while ((DateTime.Now - start).TotalMilliseconds < DurationMs)
                {
                    Thread.Sleep(stepDurationMs);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        communication.StopMonitoringMids();
                        // Monitoring is stopped before throwing so a cancelled run does not leave
                        // it running. Cancellation is noticed only after the current sleep step
                        // ends.
                        cancellationToken.ThrowIfCancellationRequested();
                    }
                    // The percentage is elapsed time over total; for example, 500 ms into a 1000
                    // ms window reports 100 * 500 / 1000 = 50.
                    progressAdapter?.Report((new Progress((int)(100 * (DateTime.Now - start).TotalMilliseconds / DurationMs)), null));
                }

                // Counts are read before monitoring stops, and UlMIDMessageCount must hold at
                // least 255 entries for TrafficRequestResults.
                MidMonitorStruct midMonitorStruct = communication.GetMonitoredMids();
                communication.StopMonitoringMids();
                return new TrafficRequestResults(midMonitorStruct.UlMIDMessageCount);
            }

            public Executor<ITrafficRequestResults, TrafficRequest> Executor
            {
                set => executor = value;
            }

            public int Priority { get; set; }

            /// <summary>
            /// Logs only the first condition that applies, in the order cancelled, exception,
            /// result; the result line records only BusQuiet. Any logging error is swallowed.
            /// </summary>
            public void LogCompletion(bool isCancelled,
                                        Exception? exception, TrafficRequestResults? trafficRequestResults)
            {
                try
                {
                    if (isCancelled)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(TrafficRequest)}." +
                                        "Completion: Cancelled");
                        });
                    }
                    else if (exception != null)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(TrafficRequest)}." +
                                        "Completion: Error: " + "{0}",
                                exception);
                        });
                    }
                    else if (trafficRequestResults != null)
                    {
                        BothLogs.TryLog(() =>
                        {
                            APILog.API($"{nameof(TrafficRequest)}." +
                                        "Completion: Result Buss quiet:" + "{0}",
                                trafficRequestResults.BusQuiet);
                        });
                    }
                }
                catch
                {
                    // Ignore if logging fails.
                }
            }
        }
    }
}

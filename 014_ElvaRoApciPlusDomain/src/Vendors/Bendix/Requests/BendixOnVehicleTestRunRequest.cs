/*
 * Runs one Bendix routine on an EC80 ECU at address 11 and reports the outcome as on-vehicle test
 * results. Execute, both ExecuteAsync overloads and CancelAsync share one private worker and the
 * task and cancellationTokenSource fields, which the worker clears when it ends. The worker checks
 * the properties, maps the test ID Bendix_R001 to the routine identifier FE55, starts the routine
 * with the fingerprint set, and expects an empty response. Failures come out as exceptions in the
 * token overload and as AsyncOpCompleted with Error set in the other entry points.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlus.Interfaces;
using ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using ElvaRo.ApciPlus.Exceptions;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix.Requests
{
    public class BendixOnVehicleTestRunRequest : IBendixOnVehicleTestRunRequest
    {
        private const string BendixRoutine = "Bendix_R001";
        private const string SasCalibration = "FE55";
        private const byte Ec80PhysicalAddress = 11;
        private IVendorAdapter? bendixEcu;
        private Task<IOnVehicleTestRunResults>? task;
        private CancellationTokenSource? cancellationTokenSource;

        public byte PhysicalAddress { get; set; }
        public IList<IDataSource> DataSources { get; } = new List<IDataSource>(1);
        public IConnection Connection { get; set; } = null!;
        public string? TestId { get; set; }
        public string? Fingerprint { get; set; }

        public event EventHandler<BendixTestRunAsyncCompletedArgs>? AsyncOpCompleted;
        public event EventHandler<ProgressChangedEventArgs>? ProgressChanged;

        /// <summary>
        /// Returns without effect when no run is tracked or the tracked task has finished;
        /// otherwise it cancels the current token source.
        /// </summary>
        public void CancelAsync()
        {
            if (task is null || task.IsCompleted || task.IsCanceled)
            {
                return;
            }
            cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Runs on the calling thread with throwOnError false. Failures therefore arrive through
        /// AsyncOpCompleted with Error set, and the returned collection is empty.
        /// </summary>
        public IOnVehicleTestRunResults Execute() => ExecuteOnVehicleTestRun();

        public Task<IOnVehicleTestRunResults> ExecuteAsync(CancellationToken cancellationToken)
        {
            // Because the source is linked, cancelling either the caller's token or this source
            // through CancelAsync cancels the token handed to Task.Run.
            cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            // throwOnError is true here, so a failure faults the returned task instead of raising
            // the event; success still raises AsyncOpCompleted.
            var theTask = Task.Run(() => ExecuteOnVehicleTestRun(throwOnError: true), cancellationTokenSource.Token);
            task = theTask;
            return theTask;
        }

        /// <summary>
        /// Starts the test run on a background task. The outcome is reported through <see cref="AsyncOpCompleted"/>.
        /// </summary>
        /// <param name="userState">State passed back in the raised events</param>
        public void ExecuteAsync(object? userState)
        {
            cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = cancellationTokenSource.Token;

            // The task is created with the token and then started. Errors are reported only
            // through AsyncOpCompleted, carrying userState.
            task = new Task<IOnVehicleTestRunResults>(() => ExecuteOnVehicleTestRun(userState), cancellationToken);
            task.Start();
        }

        private IOnVehicleTestRunResults ExecuteOnVehicleTestRun(object? userState = null, bool throwOnError = false)
        {
            var result = new BendixOnVehicleTestRunResults();
            try
            {
                ArgumentNullException.ThrowIfNull(PhysicalAddress, nameof(PhysicalAddress));
                ArgumentNullException.ThrowIfNull(Connection, nameof(Connection));
                ArgumentNullException.ThrowIfNull(TestId, nameof(TestId));
                ArgumentNullException.ThrowIfNull(Fingerprint, nameof(Fingerprint));

                // Only address 11 (EC80) is supported. Like every error here, a missing property
                // or another address is caught by the catch below, so in event mode it is
                // reported through AsyncOpCompleted.
                if (PhysicalAddress == Ec80PhysicalAddress)
                {
                    // Each call builds a new adapter, and the field keeps it for the rest of this
                    // run.
                    bendixEcu = new Ec80(Connection, Ec80PhysicalAddress);
                }
                else
                {
                    throw new VendorEcuNotSupportedException($"Unknown PhysicalAddress={PhysicalAddress}");
                }

                if (TestId != BendixRoutine)
                {
                    throw new RoutineNotSupportedException(TestId);
                }
                // From here on TestId holds FE55, which the routine call uses and which also names
                // the reported result.
                TestId = SasCalibration;

                // With HexNumber, FE55 parses to 0xFE55, which is 65109.
                ushort routineIdentifier = ushort.Parse(TestId, NumberStyles.HexNumber);
                var ec80 = (Ec80)bendixEcu!;
                ec80.FingerprintToolData = Fingerprint;

                var responseBytes = ec80.StartRoutine(true, routineIdentifier, RoutineControlType.StartRoutine, [0x0F]);

                // Progress is reported as 100 as soon as the routine call returns and before the
                // response is checked, so it fires even when the length check fails.
                RaiseProgressChanged(new ProgressChangedEventArgs(100, userState));
                // Success means the ECU returned no status bytes. Any other length becomes
                // UnexpectedEcuResponseLengthException with expected length 0 and the actual
                // length.
                if (responseBytes.Length != 0)
                {
                    var e = new UnexpectedEcuResponseLengthException("RoutineStatusRecord", ServiceIdentifier.RoutineControl,
                        0, responseBytes.Length);
                    if (throwOnError)
                    {
                        // The catch below rethrows this, so in this mode the event is not raised
                        // for it.
                        throw e;
                    }
                    RaiseAsyncOpCompleted(new BendixTestRunAsyncCompletedArgs(result, error: e, userState: userState));
                }
                else
                {
                    var onVehicleTestId = new Tea2PlusOnVehicleTestId(TestId);
                    result.Add(new BendixOnVehicleTestRunResult(onVehicleTestId, TestExecutionStatus.CompletedNormally));
                    RaiseAsyncOpCompleted(new BendixTestRunAsyncCompletedArgs(result, userState: userState));
                }
            }
            catch (Exception e)
            {
                if (throwOnError)
                {
                    throw;
                }
                // Also receives errors thrown before the ECU call, such as a null property or an
                // unsupported address; the result collection is then still empty.
                RaiseAsyncOpCompleted(new BendixTestRunAsyncCompletedArgs(result, error: e, userState: userState));
            }
            finally
            {
                // Clearing these makes a later CancelAsync return early and lets the next run
                // start with fresh state.
                task = null;
                cancellationTokenSource = null;
            }

            return result;
        }

        /// <summary>
        /// Virtual so subclasses can intercept; handlers run on whichever thread executes the
        /// worker, not on a captured context.
        /// </summary>
        protected virtual void RaiseAsyncOpCompleted(BendixTestRunAsyncCompletedArgs eventArgs) =>
            AsyncOpCompleted?.Invoke(this, eventArgs);

        protected virtual void RaiseProgressChanged(ProgressChangedEventArgs eventArgs) => 
            ProgressChanged?.Invoke(this, eventArgs);
    }
}

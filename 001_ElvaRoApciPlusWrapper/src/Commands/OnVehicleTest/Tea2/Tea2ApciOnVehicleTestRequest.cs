/*
 * Runs one Tea2 on-vehicle test command on a background task, picking the library call from Pcmd
 * and reporting either through events or through a returned task. Callers set the properties
 * first, then start a run with one of the ExecuteAsync overloads. Both overloads share
 * executeAsyncTask and executeAsyncCts, which CancelAsync and the execute-test helpers also read,
 * so only the latest run is tracked. Each run folds the ImmediateResults and TestCompleted codes
 * to 0 and trims the 255-byte output buffer to the length the device reports.
 */
using System.ComponentModel;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

internal class Tea2ApciOnVehicleTestRequest
{
    public Torronix.ApciPlus.Tea2.Tea2Test Request { get; set; }
    public Torronix.ApciPlus.Tea2.Tea2DataReset DataResetRequest { get; set; }
    public Torronix.ApciPlus.Architecture.Entities.IFingerprint Fingerprint { get; set; }
    public PcmdType Pcmd { get; set; }
    public byte[] InData { get; set; }
    /// <summary>
    /// Read only for ExecuteTest: when true, the test keeps running until the run's token is
    /// cancelled instead of being polled to its end.
    /// </summary>
    public bool RequiresManualStop { get; set; }

    // Contains the event handlers for progress and finish.
    public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    public event EventHandler<Tea2OnVehicleTestCompletedEventArgs> AsyncOperationCompleted;

    /// <summary>
    /// Hold the latest run; each ExecuteAsync call replaces them, and CancelAsync or the run's own
    /// finally block clears them.
    /// </summary>
    private Task executeAsyncTask;
    private CancellationTokenSource executeAsyncCts;

    /// <summary>
    /// Cancels the run's token, then blocks until the task ends, which is how a manual-stop test
    /// leaves its wait and reads its final result. The fields are cleared even if Wait throws, and
    /// with no run tracked it does nothing.
    /// </summary>
    public void CancelAsync()
    {
        try
        {
            if (executeAsyncTask != null)
            {
                executeAsyncCts.Cancel();
                executeAsyncTask.Wait();
            }
        }
        finally
        {
            executeAsyncCts = null;
            executeAsyncTask = null;
        }
    }

    public void ExecuteAsync(object userState)
    {
        // runCts keeps this run's own source, so the finally block can tell whether a later call
        // has replaced the fields.
        executeAsyncCts = new CancellationTokenSource();
        var runCts = executeAsyncCts;
        // The task is created cold and started only after executeAsyncTask is assigned, so the
        // field is set before the body runs.
        executeAsyncTask = new Task(() =>
        {
            try
            {
                RaiseProgressChanged(0, userState);

                // The calls fill outData by ref, and outDataLength gives the number of valid
                // bytes; it stays 0 for commands that return nothing, such as ResetData.
                byte responseCode = 0;
                var outData = new byte[255];
                byte outDataLength = 0;

                var fingerprint = (Torronix.ApciPlus.Tea2.Fingerprint)Fingerprint;

                // A Pcmd with no case leaves responseCode and outDataLength at 0, so the run
                // completes successfully with no data.
                switch (Pcmd)
                {
                    case PcmdType.GetTestResult:
                        Request.GetTestResult(fingerprint, ref responseCode, ref outData, ref outDataLength);
                        break;

                    case PcmdType.GetStatusInput:
                        Request.GetStatusInput(fingerprint, InData, (byte)InData.Length, ref responseCode, ref outData, ref outDataLength);
                        break;

                    case PcmdType.ControlOutput:
                        Request.ControlOutput(fingerprint, InData, (byte)InData.Length, ref responseCode, ref outData, ref outDataLength);
                        break;

                    case PcmdType.ExecuteTest:
                        if (RequiresManualStop)
                        {
                            RunManualStopExecuteTest(fingerprint, InData, ref responseCode, ref outData, ref outDataLength, userState);
                        }
                        else
                        {
                            RunExecuteTest(fingerprint, InData, ref responseCode, ref outData, ref outDataLength);
                        }
                        break;

                    case PcmdType.ExchangeData:
                        Request.ExchangeData(InData, (byte)InData.Length, ref outData, ref outDataLength);
                        break;

                    case PcmdType.ResetData:
                        ResetSASData(InData);
                        break;
                }

                RaiseProgressChanged(100, userState);

                // responseCode 3 means Done, 6 means User Action Required and is Done as well.
                if (responseCode == Tea2OnVehicleTestResponseCode.ImmediateResults || responseCode == Tea2OnVehicleTestResponseCode.TestCompleted)
                {
                    // Only these two codes become 0. A TestInProgress left behind by a cancelled
                    // poll is passed on unchanged.
                    responseCode = 0;
                }

                // The length is clamped because the ref calls may swap in another array. For
                // example, a reported 10 with the 255-byte buffer copies 10 bytes, while a
                // reported 10 with an 8-byte array copies 8.
                var returnLength = Math.Min(outDataLength, outData.Length);
                if (returnLength > 0)
                {
                    var outDataResult = new byte[returnLength];
                    Array.Copy(outData, outDataResult, returnLength);

                    RaiseCompletedSuccessfully(userState, responseCode, outDataResult);
                }
                else
                {
                    RaiseCompletedSuccessfully(userState, responseCode);
                }
            }
            catch (Exception ex)
            {
                RaiseCompletedWithError(ex, userState);
            }
            finally
            {
                // Clears the fields when the run ends, unless a newer run already replaced them, so
                // a later CancelAsync finds no task and returns at once.
                if (executeAsyncCts == runCts)
                {
                    executeAsyncCts = null;
                    executeAsyncTask = null;
                }
            }
        }, executeAsyncCts.Token);
        executeAsyncTask.Start();
    }

    /// <summary>
    /// Runs the same dispatch without events. The source is linked to the caller's token, so
    /// cancelling either one stops polling or releases a manual-stop wait. Exceptions fault the
    /// returned task, and the result's userState is null.
    /// </summary>
    public Task<Tea2OnVehicleTestCompletedEventArgs> ExecuteAsync(CancellationToken cancellationToken)
    {
        executeAsyncCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        var runCts = executeAsyncCts;
        var task = Task.Run<Tea2OnVehicleTestCompletedEventArgs>(() =>
        {
            try
            {
                byte responseCode = 0;
                var outData = new byte[255];
                byte outDataLength = 0;

                var fingerprint = (Torronix.ApciPlus.Tea2.Fingerprint)Fingerprint;

                switch (Pcmd)
                {
                    case PcmdType.GetTestResult:
                        Request.GetTestResult(fingerprint, ref responseCode, ref outData, ref outDataLength);
                        break;

                    case PcmdType.GetStatusInput:
                        Request.GetStatusInput(fingerprint, InData, (byte)InData.Length, ref responseCode, ref outData, ref outDataLength);
                        break;

                    case PcmdType.ControlOutput:
                        Request.ControlOutput(fingerprint, InData, (byte)InData.Length, ref responseCode, ref outData, ref outDataLength);
                        break;

                    case PcmdType.ExecuteTest:
                        if (RequiresManualStop)
                        {
                            RunManualStopExecuteTest(fingerprint, InData, ref responseCode, ref outData, ref outDataLength, null);
                        }
                        else
                        {
                            RunExecuteTest(fingerprint, InData, ref responseCode, ref outData, ref outDataLength);
                        }
                        break;

                    case PcmdType.ExchangeData:
                        Request.ExchangeData(InData, (byte)InData.Length, ref outData, ref outDataLength);
                        break;

                    case PcmdType.ResetData:
                        ResetSASData(InData);
                        break;
                }

                // responseCode 3 means Done, 6 means User Action Required and is Done as well.
                if (responseCode == Tea2OnVehicleTestResponseCode.ImmediateResults || responseCode == Tea2OnVehicleTestResponseCode.TestCompleted)
                {
                    responseCode = 0;
                }

                var returnLength = Math.Min(outDataLength, outData.Length);
                if (returnLength > 0)
                {
                    var outDataResult = new byte[returnLength];
                    Array.Copy(outData, outDataResult, returnLength);

                    return new Tea2OnVehicleTestCompletedEventArgs(false, null, responseCode, outDataResult);
                }

                return new Tea2OnVehicleTestCompletedEventArgs(false, null, responseCode);
            }
            finally
            {
                if (executeAsyncCts == runCts)
                {
                    executeAsyncCts = null;
                    executeAsyncTask = null;
                }
            }
        }, executeAsyncCts.Token);

        executeAsyncTask = task;

        return task;
    }

    private void RaiseProgressChanged(int progress, object userState)
    {
        ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress, userState));
    }
    /// <summary>
    /// Every completion raised in this class passes cancelled as false, even after cancellation;
    /// the outcome is carried by responseCode and Data.
    /// </summary>
    private void RaiseCompletedSuccessfully(object userState, byte responseCode, byte[] outData = null)
    {
        AsyncOperationCompleted?.Invoke(this, new Tea2OnVehicleTestCompletedEventArgs(false, userState, responseCode, outData));
    }
    private void RaiseCompletedWithError(Exception exception, object userState)
    {
        AsyncOperationCompleted?.Invoke(this, new Tea2OnVehicleTestCompletedEventArgs(false, userState, exception));
    }

    /// <summary>
    /// Starts the test, then polls GetTestResult every 200 ms while the device answers
    /// TestInProgress. Cancellation ends the loop and leaves the last polled code in responseCode.
    /// </summary>
    private void RunExecuteTest(Torronix.ApciPlus.Tea2.Fingerprint fingerprint, byte[] inData, ref byte responseCode, ref byte[] outData, ref byte outDataLength)
    {
        Request.ExecuteTest(fingerprint, inData, (byte)inData.Length, ref responseCode, ref outData, ref outDataLength);

        // responseCode 4 means execution In Progress.
        while (responseCode == Tea2OnVehicleTestResponseCode.TestInProgress)
        {
            if (executeAsyncCts.IsCancellationRequested)
            {
                break;
            }

            Thread.Sleep(200);
            Request.GetTestResult(fingerprint, ref responseCode, ref outData, ref outDataLength);
        }
    }
    /// <summary>
    /// If the test is still in progress, reports 50% and blocks the task thread until the run's
    /// token is cancelled, then reads the result once. Any other first code returns at once.
    /// </summary>
    private void RunManualStopExecuteTest(Torronix.ApciPlus.Tea2.Fingerprint fingerprint, byte[] inData, ref byte responseCode, ref byte[] outData, ref byte outDataLength, object userState)
    {
        Request.ExecuteTest(fingerprint, inData, (byte)inData.Length, ref responseCode, ref outData, ref outDataLength);

        // responseCode 4 means execution In Progress.
        if (responseCode == Tea2OnVehicleTestResponseCode.TestInProgress)
        {
            RaiseProgressChanged(50, userState);

            executeAsyncCts.Token.WaitHandle.WaitOne();
            Request.GetTestResult(fingerprint, ref responseCode, ref outData, ref outDataLength);
        }
    }
    /// <summary>
    /// Requires exactly two bytes, the first being a defined SasResetType; anything else throws and
    /// the run ends as an error. For 0xFD, the second byte is set to 0 in the caller's own array.
    /// </summary>
    private void ResetSASData(byte[] inData)
    {
        if (inData == null || inData.Length != 2 || !Enum.IsDefined(typeof(SasResetType), inData[0]))
        {
            throw new ArgumentException("Invalid Data.", "inData");
        }

        if (inData[0] == 0xFD)
        {
            inData[1] = 0;
        }

        DataResetRequest.ResetSASData(inData[0], inData[1]);
    }
}

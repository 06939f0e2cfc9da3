/*
 * Runs a background receive loop over an RP1210 connection and sends messages on it, leaving
 * message decoding and error reaction to subclasses. The receive thread waits for
 * allowReadThreadToStart or the close event, then calls ReadMessageBlocking again and again. Each
 * read goes through ReadRp1210Message: negative results enter a backoff loop that records
 * readFailure and calls HandleReceiveError, and good results reach HandleMessage. Sending goes
 * through SendMessage, which retries a full transmit queue, while SendMessageAsync reports its
 * result to SendMessageAsyncComplete. closeHandler is shared by both paths, and StopReceiveThread
 * sets it to cut short every sleep; the other wait events let other threads observe the first
 * read, suspension and the end of the receive thread.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.VocomII;

namespace Torronix.ApciPlus.Handlers.Common.RP1210
{
    [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.All)]
    internal abstract class Rp1210Handler
    {
        protected readonly BothLogs log;
        protected readonly IAdapter adapter;
        protected IConnectionInfo rp1210Info;
        protected bool isEchoOn;
        private Thread receiveThread;
        private bool runReceiveThread;

        /// <summary>
        /// Set once the first read attempt has finished, whether it returned data, returned nothing
        /// or threw; WaitForFirstRead waits on it.
        /// </summary>
        protected readonly ManualResetEvent isFirstReadCalled = new ManualResetEvent(false);
        protected readonly ManualResetEvent isReadThreadEnded = new ManualResetEvent(false);
        /// <summary>
        /// Held set while the receive thread idles on a suspended connection, and reset when it
        /// leaves that wait.
        /// </summary>
        protected readonly ManualResetEvent isReadThreadSuspended = new ManualResetEvent(false);
        /// <summary>
        /// Signalled by StopReceiveThread; every sleep in this class waits on it, so a stop ends
        /// backoff, retry and suspension waits at once.
        /// </summary>
        private readonly ManualResetEvent closeHandler = new ManualResetEvent(false);
        /// <summary>
        /// The first read is made without blocking; see ReadRp1210Message.
        /// </summary>
        private bool isFirstRead = true;

        /// <summary>
        /// Last read error together with its time; GetReadError reports it only while it is recent.
        /// </summary>
        protected ReadFailure readFailure;

        /// <summary>
        /// Optional bounds on the byte count of a read; reads outside them are logged and not
        /// passed to HandleMessage.
        /// </summary>
        protected short? minMsgLength;
        protected short? maxMsgLength;

        /// <summary>
        /// Caps the read-error backoff of GetSleepTime: with 1000 the waits run 10, 100, 1000, 1000
        /// ms.
        /// </summary>
        internal int MaxSleepTimeMs = 1000; // max limit for sleep, internal for tests only.

        protected Rp1210Handler(IConnectionInfo rp1210Info, IAdapter adapter, WaitHandle allowReadThreadToStart, BothLogs log)
        {
            this.rp1210Info = rp1210Info;
            this.adapter = adapter;
            // Without a start gate the receive loop starts at once, because a new
            // ManualResetEvent(true) is already signalled.
            this.allowReadThreadToStart = allowReadThreadToStart ?? new ManualResetEvent(true);
            this.log = log;

            // Six clock points and four measured durations; the Duration* and Enter/Leave
            // constants at the end of the class index them.
            baseMonitor = new TimeMonitor(NoOfPoints, NoOfMeasurements, "RP1210");
            baseMonitor.SetName(DurationRp1210ReadMessage, "DL: RP1210_ReadMessage");
            baseMonitor.SetName(DurationBetweenRp1210ReadMessage, "DL: Between RP1210_ReadMessage");
            baseMonitor.SetName(DurationRp1210SendMessage, "DL: RP1210_SendMessage");
            baseMonitor.SetName(DurationSendMessageDone, "DL: SendMessageDone");

            if (adapter is Rp1210Adapter rp1210Adapter)
            {
                // Other adapters keep the default weight of 1000, which Rp1210RxMsg treats as no
                // timestamp scaling.
                timestampweight = rp1210Adapter.TimestampWeight;
            }
        }

        /// <summary>
        /// Null when there is no connection info or its carrier is not an IRp1210Connection.
        /// </summary>
        public IRp1210Connection Rp1210Connection => this.rp1210Info?.Carrier as IRp1210Connection;

        public virtual short? MinMsgLength => this.minMsgLength;

        public virtual short? MaxMsgLength => this.maxMsgLength;

        // max limit for sleep, internal for tests only.
        internal int TxQueueFullMaxSleepTimeMs { get; set; }

        /// <summary>
        /// True maps to the RP1210 block flag 1 and false to 0; the value is used by every send
        /// that takes no explicit flag.
        /// </summary>
        public bool IsBlockOnSend
        {
            get =>this.blockOnSend != NoBlockOnRead;
            set => this.blockOnSend = value ? BlockOnRead : NoBlockOnRead;
        }

        public bool IsEchoOn
        {
            get => this.isEchoOn;
            set => this.isEchoOn = value;
        }

        protected void StartReceiveThread()
        {
            // Only one receive thread at a time; StopReceiveThread clears the field so the handler
            // can be started again.
            Check.Assert(this.log, this.receiveThread == null, "ReceiveThread is already running!");
            var name = "Rp1210 handler - Receive thread";
            this.receiveThread = new Thread(this.RunReceiveThread)
                                     {
                                         Name = name
                                     };
            // Background, so a thread still blocked in a read does not keep the process alive.
            this.receiveThread.IsBackground = true;
            // Reset before the run flag is set, so a close left over from an earlier stop does not
            // end the new thread's waits at once.
            this.closeHandler.Reset();
            this.runReceiveThread = true;
            this.receiveThread.Start();
        }

        protected void StopReceiveThread()
        {
            Check.NotNull.Require(this.log, this.receiveThread, "Receive thread is not running.");
            // The flag goes false before the close event is set, so a woken loop finds no
            // connection and leaves.
            this.runReceiveThread = false;
            this.closeHandler.Set();
            (this.Rp1210Connection as IReleaseBlockingCalls)?.Release();
            // Waits at most 20 ms; the thread may still be running when the field is cleared, and
            // it then ends by itself once it sees the flag.
            this.receiveThread.Join(ThreadCloseTimeoutMs);
            this.receiveThread = null;

        }

        // Receive event when the Rp1210 DLL isn't sending event messages.
        private void RunReceiveThread()
        {
            log.privateLog.ThreadEnter();
            try
            {
                // Blocks until the start gate opens, or until a stop is requested before it does.
                WaitHandle.WaitAny(new WaitHandle[] { allowReadThreadToStart, closeHandler });
                while (this.runReceiveThread)
                {
                    // False means no read was made, because the loop is stopping, the connection
                    // is suspended or there is no connection.
                    if (this.ReadMessageBlocking())
                        continue;

                    try
                    {
                        // While suspended, the thread polls every 100 ms, or sooner if the close
                        // event fires.
                        while (this.runReceiveThread && IsSuspended())
                        {
                            this.isReadThreadSuspended.Set();
                            this.log.privateLog.Trace("Connection suspended. Waiting for resume.");
                            this.SleepOrWakeupByCloseEvent(100); // Avoid CPU load
                        }
                    }
                    finally
                    {
                        // Clears the signal on every pass, so WaitForReadThreadSuspended succeeds
                        // only while the thread is in the suspension wait.
                        this.isReadThreadSuspended.Reset();
                    }
                }
            }
            catch (ThreadInterruptedException ex)
            {
                // An interrupt that arrives during a stop is expected and is not logged.
                if (this.runReceiveThread)
                    log.Fatal(ex);
            }
            catch (Exception e)
            {
                // Any other error ends the loop and is kept as readFailure for GetReadError.
                this.runReceiveThread = false;
                var exception = new Rp1210Exception(Rp1210Function.ReadMessage, this.adapter, e);
                this.readFailure = new ReadFailure(exception);
                log.Fatal(e);
            }

            // Reached on every exit path of the loop, before the end event is signalled.
            Rp1210Manager.Unregister(this);

            // From here on, WaitForReadThreadEnd returns true.
            this.isReadThreadEnded.Set();
            this.log.privateLog.ThreadLeave();
        }

        private int ReadRp1210Message(IRp1210Connection rp1210Connection, byte[] msg)
        {
            int size = 0;
            // The first call uses block flag 0 so it returns at once; its completion, even by
            // failure, is signalled through isFirstReadCalled.
            if (isFirstRead)
            {
                try
                {
                    size = rp1210Connection.ReadMessage(msg, msg.Length, 0);
                }
                catch (Exception e)
                {
                    var exception = new Rp1210Exception(Rp1210Function.ReadMessage, this.adapter, e);
                    this.readFailure = new ReadFailure(exception);
                    // The failure is kept and rethrown, so RunReceiveThread ends the thread.
                    throw;
                }
                finally
                {
                    // Runs even when the read throws, so waiters on WaitForFirstRead are still
                    // released.
                    isFirstRead = false;
                    isFirstReadCalled.Set();
                }

                // A nonzero result, either data or a negative error, is returned; zero falls
                // through to a blocking read.
                if (size != 0)
                {
                    return size;
                }
            }

            // Point 0 marks the read start, which yields the time since the last read ended at
            // point 1; point 1 after the read yields the read's own duration.
            if (baseMonitor.IsOn)
            {
                baseMonitor.Clock(DurationRp1210ReadMessage);
                baseMonitor.Add(DurationBetweenRp1210ReadMessage, DurationBetweenRp1210ReadMessage, DurationRp1210ReadMessage);
            }

            try
            {
                // Blocks in the driver until a message arrives or the call is released.
                size = rp1210Connection.ReadMessage(msg, msg.Length, BlockOnRead);
            }
            finally
            {
                if (baseMonitor.IsOn)
                {
                    baseMonitor.Clock(DurationBetweenRp1210ReadMessage);
                    baseMonitor.Add(DurationRp1210ReadMessage, DurationRp1210ReadMessage, DurationBetweenRp1210ReadMessage);
                }
            }

            return size;
        }

        private bool IsSuspended()
        {
            // Only connection infos that implement ISuspendable can be suspended.
            return this.rp1210Info is ISuspendable suspendable && suspendable.Suspended;
        }

        /// <summary>
        /// Backoff for repeated read errors: 0 becomes 10, then each call multiplies by 10, capped
        /// at MaxSleepTimeMs. The ref argument carries the state from one call to the next.
        /// </summary>
        private int GetSleepTime(ref int sleepTime)
        {
            if (sleepTime == 0)
            {
                sleepTime = SleepTimeMuliplicator;
            }
            else
            {
                sleepTime = sleepTime * SleepTimeMuliplicator;
            }

            if (sleepTime > this.MaxSleepTimeMs)
                sleepTime = this.MaxSleepTimeMs;

            return sleepTime;
        }

        // true if read call was done.
        private bool ReadMessageBlocking()
        {
            Exception exception = null;

            // The same buffer is reused for every retry within this call.
            var msg = GetReadBuffer();

            IRp1210Connection rp1210Connection = this.GetRp1210ConnectionForReadMessage();
            if (rp1210Connection == null)
            {
                // we don't have a valid connection
                return false;
            }

            var rc = this.ReadRp1210Message(rp1210Connection, msg);
            // A negative result is an RP1210 error code negated; the loop below recovers the code
            // as -rc.
            this.TakeVocom2BugIntoAccount(ref rc, msg);

            if (rc < 0)
            {//  This will cause wildly rapid sending of messages, so we need to slow it down
                ErrorCodes lastError = ErrorCodes.NO_ERROR;
                int sleepTime = 0;
                // Retries until a read gives zero or more bytes, or until a stop, suspension or
                // lost connection ends the call with false.
                while (rc < 0)
                {
                    ErrorCodes errorCode = (ErrorCodes)(-rc);

                    //check if Rp1210 connection is changed
                    rp1210Connection = this.GetRp1210ConnectionForReadMessage();
                    // After a stop the close event makes every wait return at once, so this check
                    // is what ends the loop.
                    if (rp1210Connection == null)
                    {
                        // we don't have a valid connection
                        return false;
                    }

                    // Every failed read replaces readFailure, even when its logging is suppressed.
                    exception = new Rp1210Exception(Rp1210Function.ReadMessage, errorCode, rp1210Connection, this.adapter);
                    this.readFailure = new ReadFailure(exception);
                    // Logging is skipped for a repeat of the previous code, for any
                    // ERR_COMMAND_TIMED_OUT, and for ERR_INVALID_CLIENT_ID right after
                    // ERR_CLIENT_DISCONNECTED or ERR_HARDWARE_NOT_RESPONDING.
                    if (!(((lastError == ErrorCodes.ERR_CLIENT_DISCONNECTED || lastError == ErrorCodes.ERR_HARDWARE_NOT_RESPONDING) && errorCode == ErrorCodes.ERR_INVALID_CLIENT_ID) ||
                         errorCode == lastError || errorCode == ErrorCodes.ERR_COMMAND_TIMED_OUT))
                    {
                        if (errorCode == ErrorCodes.ERR_TCP_NOT_CONNECTED)
                        {
                            log.Warn(exception.Message);
                        }
                        else
                        {
                            // Acts only for ERR_HARDWARE_NOT_RESPONDING, by notifying the
                            // connection.
                            this.RaiseHardwareNotResponding(exception as Rp1210Exception);
                            log.Error(exception);
                        }
                    }

                    // The subclass hears about every failed read, logged or not.
                    HandleReceiveError(exception);

                    // A timeout means the sleep ran its full length, so the error is remembered
                    // and the read is retried; if the close event fired instead, rc stays negative
                    // and the next pass returns false at the connection check.
                    if (!this.closeHandler.WaitOne(GetSleepTime(ref sleepTime)))
                    {
                        lastError = errorCode;

                        //check if Rp1210 connection is changed
                        rp1210Connection = this.GetRp1210ConnectionForReadMessage();
                        if (rp1210Connection == null)
                        {
                            // we don't have a valid connection
                            return false;
                        }

                        rc = ReadRp1210Message(rp1210Connection, msg);
                        this.TakeVocom2BugIntoAccount(ref rc, msg);
                    }
                }
            }

            // rc is zero or more here. Example: with MaxMsgLength 20, a 24-byte read is logged and
            // dropped, but the method still returns true.
            if (this.MaxMsgLength != null && rc > this.MaxMsgLength)
            {
                exception = new Rp1210Exception(Rp1210Function.ReadMessage, this.adapter, string.Format("Unexpectedly long message ({0} bytes) received from RP1210_ReadMessage.", rc));
                log.Error(exception);
            }
            else if (this.MinMsgLength != null && rc < this.MinMsgLength)
            {
                exception = new Rp1210Exception(Rp1210Function.ReadMessage, this.adapter, string.Format("Unexpectedly short message ({0} bytes) received from RP1210_ReadMessage.", rc));
                log.Error(exception);
            }
            else
            {
                //  Handle protocol-specific messages, break into CAN messages
                try
                {
                    // Exceptions from the subclass are swallowed, so one bad message does not stop
                    // the receive loop.
                    HandleMessage(msg, rc);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            // True even for a dropped message, so RunReceiveThread reads again straight away.
            return true;
        }

        private IRp1210Connection GetRp1210ConnectionForReadMessage()
        {
            // Checked again before each retry, so a stop or suspension takes effect between
            // retries.
            return (this.runReceiveThread && !IsSuspended()) ? Rp1210Connection : null;
        }

        /// <summary>
        /// For an IVocom2 adapter, a return of 720 with byte 4 of the buffer at zero becomes -720,
        /// so the read path handles it as error code 720 and not as a 720-byte message.
        /// </summary>
        private void TakeVocom2BugIntoAccount(ref int retVal, byte[] data)
        {
            // VOCOM2 returns >0 when bad status
            if ((this.adapter is IVocom2) && retVal == 720 && data.Length >= 5 && data[4] == 0x00)
                retVal = -retVal;
        }

        //  If the result is not 0, we repeat calling sendMessage with longer and longer sleeps
        //  as long as rp1210 keeps returning ERR_TX_QUEUE_FULL.
        internal short RetrySendMessage(Rp1210TxMsg msg, short retVal)
        {
            // Uses the handler's current IsBlockOnSend setting.
            return RetrySendMessage(msg, retVal, this.blockOnSend);
        }

        /// <summary>
        /// Retries only in non-blocking mode and only while the result is ERR_TX_QUEUE_FULL; the
        /// loop's update step resends and multiplies the sleep by 10. With
        /// TxQueueFullMaxSleepTimeMs at 1000 it sleeps 10, 100 and 1000 ms, resending after each,
        /// then stops at 10000. At its default of 0 the condition fails at once and retVal is
        /// returned unchanged.
        /// </summary>
        protected short RetrySendMessage(Rp1210TxMsg msg, short retVal, short blockOnSend)
        {
            for (int sleepTime = SleepTimeMuliplicator; blockOnSend == NoBlockOnRead &&
                 retVal == (int)ErrorCodes.ERR_TX_QUEUE_FULL && sleepTime <= this.TxQueueFullMaxSleepTimeMs;
                  retVal = this.Rp1210Connection.SendMessage(msg.Rp1210Data, msg.Size, blockOnSend), sleepTime *= SleepTimeMuliplicator)
            {
                // After a stop the close event stays set, so this wait returns at once and any
                // remaining retries run without delay.
                SleepOrWakeupByCloseEvent(sleepTime);
                this.log.privateLog.State("ERR_TX_QUEUE_FULL. Retrying after {0} ms sleep ...", sleepTime);
            }
            return retVal;
        }

        /// <summary>
        /// Returns true if the close event fired before the time ran out.
        /// </summary>
        private bool SleepOrWakeupByCloseEvent(int sleepTime)
        {
            return this.closeHandler.WaitOne(sleepTime);
        }

        /// <summary>
        /// Measures the time spent in SendMessageAsyncComplete, between clock points 4 and 5.
        /// </summary>
        protected async Task SendMessageDone(Task<RequestResult> resultTask, Rp1210TxMsg msg)
        {
            if (this.baseMonitor.IsOn)
            {
                this.baseMonitor.Clock(EnterSendMessageDone);
            }
            // When called from SendMessageAsync, resultTask has already completed, so this await
            // does not wait.
            SendMessageAsyncComplete((await resultTask), msg);
            if (this.baseMonitor.IsOn)
            {
                this.baseMonitor.Clock(LeaveSendMessageDone);
                this.baseMonitor.Add(DurationSendMessageDone, EnterSendMessageDone, LeaveSendMessageDone);
            }
        }

        protected RequestResult SendMessage(Rp1210TxMsg msg)
        {
            return SendMessage(msg, this.blockOnSend);
        }

        /// <summary>
        /// Returns an empty RequestResult on success. When the driver still reports a failure after
        /// retries, it returns one carrying the logged error, and when the send throws (for example
        /// when Rp1210Connection is null) it returns a fatal one.
        /// </summary>
        protected RequestResult SendMessage(Rp1210TxMsg msg, short blockOnSend)
        {
            try
            {
                if (baseMonitor.IsOn)
                {
                    this.baseMonitor.Clock(DurationRp1210SendMessage);
                }

                short retVal = 0;
                try
                {
                    log.privateLog.Trace("RP1210_SendMessage(blockOnSend={0})", blockOnSend);
                    retVal = this.Rp1210Connection.SendMessage(msg.Rp1210Data, msg.Size, blockOnSend);
                    // Any result other than NO_ERROR goes to RetrySendMessage, which retries only
                    // ERR_TX_QUEUE_FULL.
                    if (retVal != (int)ErrorCodes.NO_ERROR)
                    {
                        this.log.privateLog.State("rp1210_SendMessage returned {0}", retVal);
                        retVal = RetrySendMessage(msg, retVal, blockOnSend);
                    }
                }
                finally
                {
                    // Point 2 was clocked on entry, so measurement 2 spans the driver call and any
                    // retries.
                    if (this.baseMonitor.IsOn)
                    {
                        this.baseMonitor.Clock(LeaveRp1210SendMessage);
                        this.baseMonitor.Add(DurationRp1210SendMessage, EnterRp1210SendMessage, LeaveRp1210SendMessage);
                    }
                }
                if (retVal != (int)ErrorCodes.NO_ERROR)
                {
                    Rp1210Exception exception = new Rp1210Exception(Rp1210Function.SendMessage, retVal, this.Rp1210Connection, this.adapter);
                    return new RequestResult(this.log.Error(exception));
                }
            }
            catch (Exception e)
            {
                var exception = new Rp1210Exception(Rp1210Function.SendMessage, this.adapter, e);
                return new RequestResult(this.log.Fatal(exception));
            }
            return new RequestResult();
        }

        // Check for not responding.
        private void RaiseHardwareNotResponding(Rp1210Exception exception)
        {
            if (exception.ErrorCode == ErrorCodes.ERR_HARDWARE_NOT_RESPONDING)
            {
                // A null Connection means nothing is notified.
                this.rp1210Info.Connection?.OnHardwareNotResponding();
            }
        }

        /// <summary>
        /// Fire and forget: the send runs on the thread pool and the continuation calls
        /// SendMessageDone; the caller gets no task, and the outcome reaches the subclass only
        /// through SendMessageAsyncComplete.
        /// </summary>
        protected void SendMessageAsync(Rp1210TxMsg msg)
        {
            Task.Run(() =>
            {
                return SendMessage(msg);
            }).ContinueWith((task) =>
            {
                return SendMessageDone(task, msg);
            });
        }

        /// <summary>
        /// Returns the last read failure only if it is younger than the interval; otherwise, or
        /// when none was recorded, returns null.
        /// </summary>
        internal Exception GetReadError(uint timeIntervalMs)
        {
            return this.readFailure?.GetError(timeIntervalMs);
        }

        /// <summary>
        /// True once the first read attempt has finished, including when it threw.
        /// </summary>
        public bool WaitForFirstRead(int timeoutMs)
        {
            return this.isFirstReadCalled.WaitOne(timeoutMs, false);
        }

        public bool WaitForReadThreadEnd(int timeoutMs)
        {
            return this.isReadThreadEnded.WaitOne(timeoutMs, false);
        }

        public bool WaitForReadThreadSuspended(int timeoutMs)
        {
            return this.isReadThreadSuspended.WaitOne(timeoutMs, false);
        }

        /// <summary>
        /// Timestamps an exception with the local clock so that stale errors can be ignored.
        /// </summary>
        internal class ReadFailure
        {
            private readonly Exception exception;
            private readonly DateTime time;

            internal ReadFailure(Exception exception)
            {
                this.exception = exception;
                this.time = DateTime.Now;
            }

            internal Exception GetError(uint timeIntervalMs)
            {
                // Example: a failure recorded 300 ms ago is returned for an interval of 500 and
                // gives null for 200.
                return (DateTime.Now - this.time).TotalMilliseconds < timeIntervalMs ? this.exception : null;
            }
        }

        public abstract TimeMonitor Monitor { get; }

        /// <summary>
        /// Buffer for each read; its full length is passed to the driver as the maximum size.
        /// </summary>
        protected abstract byte[] GetReadBuffer();

        /// <summary>
        /// Gets the byte count returned by the read after the length bounds have been checked; it
        /// can be zero when no minimum is set.
        /// </summary>
        protected abstract void HandleMessage(byte[] data, int size);

        /// <summary>
        /// Receives the result of each SendMessageAsync call.
        /// </summary>
        protected abstract void SendMessageAsyncComplete(RequestResult result, Rp1210TxMsg msg);

        /// <summary>
        /// Called on the receive thread for each failed read during backoff.
        /// </summary>
        protected abstract void HandleReceiveError(Exception exception);

        // Monitor points
        private const int DurationRp1210ReadMessage = 0;
        /// <summary>
        /// Measurement indices 0 to 3. The read path also uses DurationRp1210ReadMessage and this
        /// constant as clock points 0 and 1, which match EnterRp1210ReadMessage and
        /// LeaveRp1210ReadMessage.
        /// </summary>
        private const int DurationBetweenRp1210ReadMessage = 1;
        private const int DurationRp1210SendMessage = 2;
        private const int DurationSendMessageDone = 3;
        private const int NoOfMeasurements = 4;

        /// <summary>
        /// Clock point indices; NoOfPoints is their count and has to grow with them.
        /// </summary>
        private const int EnterRp1210ReadMessage = 0;
        private const int LeaveRp1210ReadMessage = 1;
        private const int EnterRp1210SendMessage = 2;
        private const int LeaveRp1210SendMessage = 3;
        private const int EnterSendMessageDone = 4;
        private const int LeaveSendMessageDone = 5;
        private const int NoOfPoints = 6;

        /// <summary>
        /// How long StopReceiveThread waits for the thread to end.
        /// </summary>
        private const int ThreadCloseTimeoutMs = 20;
        /// <summary>
        /// RP1210 block flags passed to both ReadMessage and SendMessage.
        /// </summary>
        private const short BlockOnRead = 1;
        private const short NoBlockOnRead = 0;

        /// <summary>
        /// Growth factor of both backoff sequences, and the first sleep in ms.
        /// </summary>
        private const int SleepTimeMuliplicator = 10;

        /// <summary>
        /// Stays 1000 unless the adapter supplies a weight; Rp1210RxMsg treats 1000 as no scaling.
        /// </summary>
        protected int timestampweight = 1000;

        protected TimeMonitor baseMonitor;
        protected short blockOnSend;

        /// <summary>
        /// Gate the receive thread waits on before its first read; a signalled event takes its
        /// place when null is passed.
        /// </summary>
        private readonly WaitHandle allowReadThreadToStart;
    }
}

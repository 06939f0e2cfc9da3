/*
 * Keeps one diagnostic session alive by sending a two-byte request whenever the S3 timer runs out;
 * that timer is a one-shot 2000 ms TimingTimer. On expiry, S3Timeout reserves a request handler
 * from the provider and starts it. The Indication, Confirm and Timeout callbacks later free that
 * handler, and Indication and Confirm call RestartS3 to arm the timer again. For a physical target
 * the timer is reset only while no handler is held, so a reply must be processed before the next
 * cycle. For a functional target answers are suppressed, so a successful Confirm alone restarts
 * the cycle. Handler state is guarded by syncObject.
 */
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

internal class SessionControl : IReceiver, IDisposable
{
    private static readonly DoubleLog log = new DoubleLog(typeof(SessionControl));

    /// <summary>
    /// S3 delay in milliseconds, assigned to S3Timer.Interval. With a one-shot timer it is the wait
    /// after each RestartS3, not a fixed rate.
    /// </summary>
    private const int S3TimeoutInterval = 2000; // 2s;

    /// <summary>
    /// Fallback lock, used by syncObject only when the provider is not an INetworkLayerProvider.
    /// </summary>
    private readonly Lock adl = new Lock();

    /// <summary>
    /// Begun in the constructor and clocked on every RestartS3. A non-null
    /// TesterPresentNotSentInTime makes RestartS3 leave the extended session instead of re-arming
    /// the timer.
    /// </summary>
    internal SessionControlDelayMonitoring SessionControlDelayMonitoring;

    internal TimingTimer S3Timer;

    /// <summary>
    /// Optional; when set, S3Timeout waits on it after reserving a handler and before taking the
    /// lock.
    /// </summary>
    internal IExecutionControl S3TimeoutExecutionControl;

    private readonly MessageType messageType;

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1129:DoNotUseDefaultValueTypeConstructor", Justification = "Not DefaultValueTypeConstructor, we have new Constructor defined")]
    internal ExecutionControl TimeoutControl = new ExecutionControl();

    private readonly Utilities.AI ai;
    private readonly ISessionRequestHandlerProvider requestHandlerProvider;
    /// <summary>
    /// Handler reserved by the last S3 expiry and still in use; null means idle. It is read and
    /// written under syncObject.
    /// </summary>
    private RequestHandler requestHandler;

    public SessionControl(
        MessageType messageType,
        Utilities.AI ai,
        ISessionRequestHandlerProvider requestHandlerProvider,
        SessionControlDelayMonitoring SessionControlDelayMonitoring)
    {
        this.SessionControlDelayMonitoring = SessionControlDelayMonitoring;
        // Begin runs before the RestartS3 call below, which clocks a request on the monitor.
        this.SessionControlDelayMonitoring.Begin();
        this.messageType = messageType;
        this.ai = ai;
        this.requestHandlerProvider = requestHandlerProvider;
        this.S3Timer = new TimingTimer(S3Timeout, "S3") { Interval = SessionControl.S3TimeoutInterval };
        // Arms the first S3 period. If the monitor already reports a late send, the session is
        // left instead and the timer is not armed.
        this.RestartS3();

        SessionControl.log.Private.State(
            "Session handling ({0}) started.",
            this.ai);
    }

    public bool IsFunctional => this.ai.TAType == TAType.Functional;

    /// <summary>
    /// Functional sessions send the request with positive answers suppressed, and the same flag
    /// decides how Confirm and Indication react.
    /// </summary>
    public bool IsSuppressPositiveAnswer => this.IsFunctional;

    public void Dispose()
    {
        using (this.syncObject.EnterScope())
        {
            // Timer disposal and handler release happen under the same lock that S3Timeout uses to
            // store a new handler.
            this.S3Timer.Dispose();
            if (this.requestHandler != null)
            {
                this.FreeRequestHandler();
            }

            SessionControl.log.Private.State(
                "Session handling ({0}) ended.",
                this.ai);
        }
    }

    public void RestartS3()
    {
        // The request is clocked before the check below, so every restart attempt is recorded even
        // when it ends the session.
        this.SessionControlDelayMonitoring.ClockNewRequest();
        # region Task412854-SessionLayer-set-back-to-open-state
        // If session Control delay is present and still triggered for not sending message in time,
        // the extended session is left instead of restarting the S3 timer.
        if (this.SessionControlDelayMonitoring.TesterPresentNotSentInTime != null)
        {
            // Leaves the extended session for this target and returns early, so S3 stays unarmed.
            this.requestHandlerProvider.LeavingExtendedSession(new SessionTarget(this.ai.TA, this.ai.TAType));
            return;
        }
        # endregion
        using (this.syncObject.EnterScope())
        {
            // For a physical session that still holds a handler, the reset is skipped, and the
            // one-shot timer stays idle until the handler is freed and RestartS3 runs again.
            // Functional sessions reset even while holding a handler, which Confirm relies on.
            if (this.IsFunctional ||
                this.requestHandler == null)
            {
                this.S3Timer.Reset();
                SessionControl.log.Private.State(
                    "Session handling ({0}) S3 timer reset.",
                    this.ai);
            }
        }
    }

    public ushort SA => this.ai.SA;

    /// <summary>
    /// Runs the timer's callback at once on the calling thread, but only when the timer is armed,
    /// so a stopped or already expired timer is left alone.
    /// </summary>
    internal void FireIfActive(TimingTimer timer)
    {
        if (timer.IsActive)
        {
            timer.Fire();
        }
    }

    private void S3Timeout(object o)
    {
        using (SessionControl.log.Private.Method(nameof(this.S3Timeout)))
        {
            // Reserving happens before taking the lock. A null result means the provider gave no
            // handler; that expiry is then dropped, and nothing in this method re-arms S3.
            var free = this.ReserveRequestHandler();
            this.S3TimeoutExecutionControl?.WaitToContinue();
            using (this.syncObject.EnterScope())
            {
                if (free == null)
                {
                    // No requesthandler available, so we need not call FreeRequestHandler later
                    return;
                }

                this.requestHandler = free;
                // If the handler does not start, the field is cleared so later callbacks treat the
                // session as idle.
                if (!this.requestHandler.StartRequest())
                {
                    this.requestHandler = null;
                }
            }
        }
    }

    /// <summary>
    /// Uses the network-layer provider's lock when the provider has one, so session callbacks and
    /// timer expiry serialize with any other code locking that object. Otherwise the private adl
    /// lock is used.
    /// </summary>
    private Lock syncObject => 
        this.requestHandlerProvider is INetworkLayerProvider networkLayerProvider ? networkLayerProvider.syncObject : this.adl;

    public RequestHandler RequestHandler => this.requestHandler;

    public void Indication(
        MessageType messageType,
        Utilities.AI ai,
        byte[] messageData,
        uint length,
        Result result,
        uint timestamp)
    {
        using (this.syncObject.EnterScope())
        {
            // A reply ends the cycle only for physical sessions; for functional ones, Confirm
            // already restarted S3. Free comes before RestartS3 because RestartS3 skips the reset
            // while a handler is held.
            if (this.requestHandler != null &&
                !this.IsSuppressPositiveAnswer)
            {
                this.FreeRequestHandler();
                this.RestartS3();
            }
        }
    }

    public void Confirm(
        MessageType messageType,
        Utilities.AI ai,
        Result result,
        uint timestamp,
        Exception exception)
    {
        using (this.syncObject.EnterScope())
        {
            if (this.requestHandler != null)
            {
                // A failed send frees the handler and restarts S3, so the next period tries again.
                if (result != Result.Ok)
                {
                    this.FreeRequestHandler();
                    this.RestartS3();
                }
                else
                {
                    // After a successful send, a physical session keeps its handler until
                    // Indication or Timeout. A functional one expects no reply, so S3 is restarted
                    // here while the handler stays held.
                    if (this.IsSuppressPositiveAnswer)
                    {
                        // Special case, positive indication expected but not available
                        this.RestartS3();
                    }
                }
            }
        }
    }

    /// <summary>
    /// First-frame notices do not change session state.
    /// </summary>
    public void IndicationFF(MessageType messageType, Utilities.AI ai, uint length, uint timestamp)
    {
    }

    public void Timeout(TimeoutType reason, Utilities.AI ai, Exception exception)
    {
        using (this.syncObject.EnterScope())
        {
            // The handler is freed between EnterAndWait and Leave of TimeoutControl, and S3 is not
            // restarted here.
            this.TimeoutControl.EnterAndWait();
            if (this.requestHandler != null)
            {
                this.FreeRequestHandler();
            }
            this.TimeoutControl.Leave();
        }
    }

    private MessageRequest CreateTesterPresent()
    {
        // A fresh two-byte payload is built for every request, and its array length becomes the
        // MessageRequest length.
        var data = new byte[] { 0x3E, 0x00 }; //// to be aligned with SessionLayer SRS and Network layer
        var request = new MessageRequest(
            this.messageType,
            this.ai,
            data,
            (uint)data.Length,
            this.IsSuppressPositiveAnswer, this.requestHandlerProvider.GetTiming(this.ai));
        return request;
    }

    private RequestHandler ReserveRequestHandler()
    {
        // This session, which implements IReceiver, is passed with the new request; its
        // Indication, Confirm and Timeout methods are what release the handler.
        var free =
            this.requestHandlerProvider.ReserveSessionRequestHandler(
                this.CreateTesterPresent(), this);
        return free;
    }

    private void FreeRequestHandler()
    {
        // Every caller checks requestHandler for null first and holds syncObject. Clearing the
        // field lets RestartS3 reset the timer again.
        this.requestHandlerProvider.FreeSessionRequestHandler(this.requestHandler);
        this.requestHandler = null;
    }
}

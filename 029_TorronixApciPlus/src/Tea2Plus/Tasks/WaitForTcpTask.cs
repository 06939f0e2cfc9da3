using System.Diagnostics;
using System.Threading;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.Logging;
using Timer = System.Threading.Timer;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Task to continue using an ISO 13400 TCP connection after being activated by a TCP_DC,TCP_CC or only TCP_SC activation response.
    /// If the TCP is not activated within a given time, it continues anyway.
    /// </summary>
    internal class WaitForTcpTask : Task
    {
        private static readonly DoubleLog Log = new(typeof(WaitForTcpTask));

        private const int  ActivationTimeout = 2000;
        private const int MaxActivationWaitMs = 10000;
        private bool isTcpActivated;
        private bool isTimeout;
        private bool isNoIso13400TcpAvailable;
        private readonly   Lock syncObject = new ();
        private readonly   Stopwatch activationStopwatch = new ();

        private Timer timer;
        private IIso13400Tcp iso13400Tcp;

        /// <summary>
        /// Initialize WaitForTcpTask with the given priority.
        /// </summary>
        /// <param name="priority">Defining priority of the task.</param>
        public WaitForTcpTask(int priority) : base(priority) { }

        /// <summary>
        /// Executes this task (set state to busy).
        /// </summary>
        public override void Execute()
        {
            using (syncObject.EnterScope())
            {
                // The stopwatch starts on the first call to Execute and keeps running across
                // calls, so the maximum wait is measured from the first attempt and not from each
                // re-check.
                if (!activationStopwatch.IsRunning)
                {
                    activationStopwatch.Start();
                }

                // Once activation, timeout or a missing ISO 13400 TCP has been recorded, every
                // later call completes the task, so the flags are only ever set and never reset.
                if (isTcpActivated || isTimeout || isNoIso13400TcpAvailable)
                {
                    Set(TaskState.Completed);
                }
                else
                {
                    var activated = CheckIfActivated();
                    if (activated)
                    {
                        TcpActivated();
                    }
                    else
                    {
                        // The one-shot timer is created only once. It fires after 2000 ms, and
                        // TimerElapsed re-arms it itself, so later Busy calls do not stack up more
                        // timers.
                        timer ??= new Timer(TimerElapsed, null, ActivationTimeout, Timeout.Infinite); 
                        Set(TaskState.Busy);
                    }
                }
            }
        }

        private bool CheckIfActivated() => iso13400Tcp is { IsActivated: true };

        private void TimerElapsed(object o)
        {
            using (syncObject.EnterScope())
            {
                if (!isTcpActivated)
                {
                    // With a 2000 ms interval and a 10000 ms limit, the timeout is declared on
                    // roughly the fifth tick. Setting isTimeout only moves the task to Idle, and
                    // the next Execute then completes it.
                    if (activationStopwatch.ElapsedMilliseconds >= MaxActivationWaitMs)
                    {
                        Log.Private.Warn("Timeout waiting for active TCP connection. Continuing with requests ...");
                        isTimeout = true;
                        GotoIdleIfBusy();
                    }
                    else
                    {
                        // This re-arms the timer for one more interval. Passing Timeout.Infinite
                        // as the period keeps each tick a single shot.
                        timer?.Change(ActivationTimeout, Timeout.Infinite);
                    }
                }
                else
                {
                    // Activation has already been recorded, so the timer is parked instead of
                    // disposed. Dispose releases it later.
                    timer?.Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Exits "Busy" state to "Idle" again, if the task is in "Busy" state.
        /// </summary>
        private void GotoIdleIfBusy()
        {
            // The task is only dropped to Idle when it is Busy, so a call made before Execute, or
            // after completion, leaves the state alone.
            if (State == TaskState.Busy) Set(TaskState.Idle);
        }

        /// <summary>
        /// Informing task that TCP is activated.
        /// </summary>
        public void TcpActivated()
        {
            // This runs both from the connection's TcpActivated event and from Execute's own
            // check, and the lock keeps it from racing TimerElapsed.
            using (syncObject.EnterScope())
            {
                Log.Private.Debug("TCP is activated.");
                isTcpActivated = true;
                activationStopwatch.Stop();
                GotoIdleIfBusy();
            }
        }

        /// <summary>
        /// Continues this task.
        /// </summary>
        public void Continue()
        {
            TcpActivated();
        }

        /// <summary>
        /// Setting connection.
        /// </summary>
        /// <param name="connection">IConnection to wait for.</param>
        public void SetConnection(IConnection connection)
        {
            var communicationBroker   = Tea2PlusContext.CommunicationBroker;
            iso13400Tcp = communicationBroker.GetIso13400Tcp(connection);
            if (iso13400Tcp == null)
            {
                Log.Private.Warn("No ISO 13400 TCP available. Continuing with requests ...");
                // When there is no ISO 13400 TCP, waiting is skipped and the next Execute
                // completes at once without subscribing to any event.
                isNoIso13400TcpAvailable = true;
                return;
            }

            RegisterForEvent();
        }

        private void RegisterForEvent()
        {
            iso13400Tcp.TcpActivated += TcpActivated;
        }

        /// <summary>
        /// Dispose the task, its timer and activation state.
        /// </summary>
        public override void Dispose()
        {
            activationStopwatch.Stop();
            timer?.Dispose();
            // This unsubscribes from the connection so the task object is not kept alive or called
            // back after disposal.
            UnregisterForEvent();

            base.Dispose();
        }

        private void UnregisterForEvent()
        {
            if (iso13400Tcp != null)
            {
                iso13400Tcp.TcpActivated -= TcpActivated;
            }
        }
    }
}

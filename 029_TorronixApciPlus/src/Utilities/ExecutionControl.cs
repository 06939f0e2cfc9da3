/*
 * Lets one thread pause another at a chosen point, but only while the static Enabled is true. A
 * controller calls Halt, and the worker's EnterAndWait then sets isThere and blocks. The
 * controller waits with WaitToGetThere and releases the worker with Continue. The worker calls
 * Leave to clear isThere. When disabled, every method does nothing and WaitToGetThere returns true
 * at once.
 */
using System.Threading;

namespace Torronix.ApciPlus.Utilities
{
    internal class ExecutionControl
    {
        public static bool Enabled = false;
        readonly ManualResetEvent isThere = new ManualResetEvent(false);
        /// <summary>
        /// Starts set, so EnterAndWait does not block until Halt has been called.
        /// </summary>
        readonly ManualResetEvent continueExecution = new ManualResetEvent(true);

        public void Halt()
        {
            if (Enabled)
            {
                continueExecution.Reset();
            }
        }

        public void Continue()
        {
            if (Enabled)
            {
                continueExecution.Set();
            }
        }

        public bool WaitToGetThere(int timeoutMs)
        {
            // Returns false if the worker has not reached EnterAndWait within the timeout.
            return !Enabled || isThere.WaitOne(timeoutMs, false);
        }

        public void EnterAndWait()
        {
            if (Enabled)
            {
                isThere.Set();
                continueExecution.WaitOne();
            }
        }

        public void Leave()
        {
            if (Enabled)
            {
                isThere.Reset();
            }
        }

    }
}

/*
 * Tracks one retry condition: the latest exception, the time accumulated across error reports, and
 * a timeout that IsTimeout compares against. Stop zeroes the timeout, so the item counts as timed
 * out at once.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using System;

    internal class RetryItem
    {
        public RetryItem(Exception exception, int timeoutMs, int retryInterval)
        {
            this.exception = exception;
            this.eventTime = DateTime.Now;
            this.timeoutMs = timeoutMs;
            this.RetryInterval = retryInterval;
        }

        private Exception exception;
        private DateTime eventTime;
        private int elapsedTimeMs;
        private int timeoutMs;

        public void Update(Exception exception)
        {
            this.exception = exception;
            DateTime now = DateTime.Now;
            // Elapsed time grows only here, by the gap since the previous report. For example, an
            // item created at 0 ms and updated at 4000 and 10500 ms holds 10500, which meets a
            // 10000 ms timeout.
            this.elapsedTimeMs += (int)(now - this.eventTime).TotalMilliseconds;
            this.eventTime = now;
        }

        public void Stop()
        {
            this.timeoutMs = 0;
        }

        public bool IsTimeout()
        {
            return this.elapsedTimeMs >= this.timeoutMs;
        }

        public Exception Exception => this.exception;

        public int RetryInterval { get; }
    }
}

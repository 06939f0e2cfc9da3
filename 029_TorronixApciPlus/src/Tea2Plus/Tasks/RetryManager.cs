/*
 * Tracks retries per RetryType under one lock. Each Error call creates or updates a RetryItem and
 * returns the interval to wait before retrying, while IsTimeout and GetTimeoutException let the
 * caller decide when to give up. Default timeouts come from the static table and are copied per
 * instance into localTimeouts, so HandlerBusyTimeout can change them. StopRetrying disables
 * retrying, which makes existing and later items time out at once. Remove drops an item, so the
 * next error of that type starts a fresh timeout.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using Torronix.ApciPlus.Checking;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using BothLogs = Torronix.ApciPlus.Logging.BothLogs;
    using DoubleLog = Torronix.ApciPlus.Logging.DoubleLog;

    internal class RetryManager
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(RetryManager)));

        public static readonly Dictionary<RetryType, int> timeouts = new Dictionary<RetryType, int>
        {
            { RetryType.HandlerBusy, 10000 },
            { RetryType.BusyRepeatRequest, 10000 },
        };

        public static readonly Dictionary<RetryType, int> retryIntervals = new Dictionary<RetryType, int>
        {
            { RetryType.HandlerBusy, 100 },
            { RetryType.BusyRepeatRequest, 100 },
        };

        private readonly Lock _lockRetries = new Lock();
        private readonly Dictionary<RetryType, RetryItem> retries = new Dictionary<RetryType, RetryItem>();
        /// <summary>
        /// Per-instance copy of the defaults. Error throws KeyNotFoundException for a RetryType
        /// missing here or in retryIntervals, and only the two listed types are present.
        /// </summary>
        private readonly Dictionary<RetryType, int> localTimeouts = new Dictionary<RetryType, int>
        {
            { RetryType.HandlerBusy, timeouts[RetryType.HandlerBusy] },
            { RetryType.BusyRepeatRequest, timeouts[RetryType.BusyRepeatRequest] },
        };

        private bool isRetryingEnabled = true;

        public bool IsRetryingEnabled
        {
            get
            {
                using (_lockRetries.EnterScope())
                {
                    return this.isRetryingEnabled;
                }
            }
        }

        public void Remove(RetryType retryType)
        {
            using (_lockRetries.EnterScope())
            {
                this.retries.Remove(retryType);
            }
        }

        public int Error(RetryType retryType, Exception exception)
        {
            using (_lockRetries.EnterScope())
            {
                int timeout = this.localTimeouts[retryType];
                int retryInterval = retryIntervals[retryType];

                // With retrying disabled, a new item gets timeout 0, so IsTimeout reports it
                // immediately, and 0 is returned as the interval.
                if (!this.isRetryingEnabled)
                {
                    timeout = 0;
                    retryInterval = 0;
                }

                // An existing item keeps the timeout and interval it was created with; only its
                // exception and elapsed time change. A new HandlerBusyTimeout therefore applies
                // only after Remove.
                if (this.retries.TryGetValue(retryType, out var item))
                {
                    item.Update(exception);
                }
                else
                {
                    this.retries.Add(retryType, new RetryItem(exception, timeout, retryInterval));
                }

                return this.retries[retryType].RetryInterval;
            }
        }

        /// <summary>
        /// Same as the other overload, but the caller supplies the timeout and interval, which
        /// still take effect only when the item is first created.
        /// </summary>
        public int Error(RetryType retryType, Exception exception, int timeout, int retryInterval)
        {
            using (_lockRetries.EnterScope())
            {
                if (!this.isRetryingEnabled)
                {
                    timeout = 0;
                    retryInterval = 0;
                }

                if (this.retries.TryGetValue(retryType, out var item))
                {
                    item.Update(exception);
                }
                else
                {
                    this.retries.Add(retryType, new RetryItem(exception, timeout, retryInterval));
                }

                return this.retries[retryType].RetryInterval;
            }
        }

        public void StopRetrying()
        {
            using (_lockRetries.EnterScope())
            {
                this.isRetryingEnabled = false;

                foreach (var item in this.retries.Values)
                {
                    item.Stop();
                }
            }
        }

        public bool IsTimeout()
        {
            using (_lockRetries.EnterScope())
            {
                // True once any tracked item has reached its timeout; with no items it stays
                // false.
                foreach (var item in this.retries.Values)
                {
                    if (item.IsTimeout())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public Exception GetTimeoutException()
        {
            Exception exception = null;
            using (_lockRetries.EnterScope())
            {
                foreach (var item in this.retries.Values)
                {
                    // Takes the first timed-out item in dictionary enumeration order. Check.Ensure
                    // is given false when no item has timed out.
                    if (item.IsTimeout())
                    {
                        exception = item.Exception;
                        break;
                    }
                }
            }

            Check.Ensure(log, exception != null, "No exception for timed out item.");

            return exception;
        }

        internal int HandlerBusyTimeout
        {
            get
            {
                using (_lockRetries.EnterScope())
                {
                    return this.localTimeouts[RetryType.HandlerBusy];
                }
            }

            set
            {
                using (_lockRetries.EnterScope())
                {
                    this.localTimeouts[RetryType.HandlerBusy] = value;
                }
            }
        }
    }
}

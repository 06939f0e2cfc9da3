using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Utilities
{
    /// <summary>
    /// This class administrates priorization among multiple asynchronous operations.
    /// </summary>
    internal class Agency
    {
        private static readonly PrivateLog log = new(typeof(Agency));

        private readonly Lock _syncObject = new();
        private readonly IList<Reservation> reservations = new List<Reservation>();

        /// <summary>
        /// Books or refreshes the calling thread's reservation. A zero duration books nothing,
        /// gives context -1 and returns a null handle, so callers must handle a null wait handle.
        /// </summary>
        public System.Threading.WaitHandle Book(int priority, uint durationMs, out int context)
        {
            if (durationMs == 0)
            {
                context = -1;
                return null;
            }
            Reservation reservation;
            using (var @lock = _syncObject.EnterScope())
            {
                // Each context holds at most one reservation: a repeat call only adjusts the
                // existing one, so the list never gets a duplicate entry for the same context.
                if ((reservation = ThisReservation) != null)
                {
                    reservation.Adjust(priority, durationMs);
                }
                else
                {
                    reservations.Add(reservation = new Reservation(priority, durationMs));
                }
                context = Reservation.ThisContext;
                return reservation.GetEvent();
            }
        }

        /// <summary>
        /// An unknown context, including the -1 from a zero-duration booking, leaves the queue
        /// unchanged.
        /// </summary>
        public void Cancel(int context)
        {
            using (var @lock = _syncObject.EnterScope())
            {
                var reservation = FindReservation(context);
                if (reservation != null)
                {
                    // ...and remove it from the queue.
                    reservations.Remove(reservation);
                }
            }
        }

        /// <summary>
        /// SingleOrDefault throws if two reservations share a context, which relies on Book keeping
        /// one entry per context.
        /// </summary>
        private Reservation FindReservation(int context)
        {
            return reservations.SingleOrDefault(r => r.context == context);
        }

        /// <summary>
        /// The client who calls this method wants to know whether he gets the access asked for or not.
        /// Note that no matter if access is not granted, the client still has got a reservation - it's
        /// just not the next to be <once /> processed...
        /// </summary>
        /// <returns>An object instance that tells the outcome</returns>
        internal AccessGrantResult GrantAccess()
        {
            using (var @lock = _syncObject.EnterScope())
            {
                // Expired reservations are dropped first, so a client that left without cancelling
                // cannot block the others forever.
                RemoveExpired();

                var priority = ThisPriority;
                // FirstOrDefault finds the earliest entry in queue order at this priority. Access
                // is refused while that entry belongs to another context, which makes
                // equal-priority clients take turns in list order.
                var sameAsMe = reservations.FirstOrDefault(r => r.priority == priority);
                if (sameAsMe is not null && sameAsMe.context != Reservation.ThisContext)
                {
                    // Out of courtesy: someone else does the very same thing as me - let him proceed...
                    return new AccessGrantResult((uint)reservations.Count, priority, reservations.Max(r => r.priority));
                }
                // Any reservation with a strictly higher priority wins. A caller with no
                // reservation has priority 0, so it is refused whenever anyone is queued above 0.
                if (!reservations.All(r => r.priority <= priority))
                {
                    // Priorization: another has a higher priority and is still here - let him proceed...
                    return new AccessGrantResult((uint)reservations.Count, priority, reservations.Max(r => r.priority));
                }
            }
            return new AccessGrantResult();
        }

        internal class AccessGrantResult
        {
            public AccessGrantResult()
            {
                Exception = null;
            }

            /// <summary>
            /// Building a refusal also logs it as a warning, so every denied attempt shows up in
            /// the log.
            /// </summary>
            public AccessGrantResult(uint numberOfClientsInLine, int clientPriority, int highestPriority)
            {
                Exception = new ClientAccessNotGrantedException(numberOfClientsInLine, clientPriority, highestPriority);
                log.Warn(Exception);
            }

            public bool IsGranted { get { return Exception == null; } }
            public ClientAccessNotGrantedException Exception { get; private set; }
        }

        /// <summary>
        /// The client who did the access is done - time to put him at the end of the queue, so that
        /// <per chance /> same priority clients can get the access in turn
        /// </summary>
        public void ThankYou()
        {
            using (var @lock = _syncObject.EnterScope())
            {
                // Moving the entry to the end lets the next same-priority client match
                // FirstOrDefault in GrantAccess.
                if (ThisReservation is { } reservation)
                {
                    reservations.Remove(reservation);
                    reservations.Add(reservation);  // Goes to end of queue!
                }
            }
        }

        /// <summary>
        /// Time to wake up the waiting ones, so that they can check whether one of them should
        /// act next
        /// </summary>
        public void Notify()
        {
            using (var @lock = _syncObject.EnterScope())
            {
                if (reservations.Count > 0)
                {
                    var maxPriority = reservations.Max(r => r.priority);
                    // Only one waiter is signalled, namely the earliest entry at the highest
                    // priority. Others stay waiting until a later Notify.
                    reservations.First(r => r.priority == maxPriority).Signal();     // The first with the highest priority will get notified
                }
            }
        }

        public int Count
        {
            get
            {
                using (var @lock = _syncObject.EnterScope())
                {
                    return reservations.Count;
                }
            }
        }

        public int MaxPriority
        {
            get
            {
                using (var @lock = _syncObject.EnterScope())
                {
                    // The empty queue reports 0, which cannot be told apart from a queue whose
                    // highest priority is 0.
                    if (reservations.Count > 0)
                        return reservations.Max(r => r.priority);
                }
                return 0;
            }
        }

        /// <summary>
        /// Must be called under _syncObject. Removal is done in a second pass because removing
        /// while iterating the list would throw.
        /// </summary>
        private void RemoveExpired()
        {
            IList<Reservation> expired = new List<Reservation>();
            foreach (var reservation in reservations)
            {
                if (reservation.TimeRemainingMs <= 0)
                {
                    expired.Add(reservation);
                }
            }
            foreach (var reservation in expired)
            {
                reservations.Remove(reservation);
            }
        }

        int ThisPriority
        {
            get
            {
                if (ThisReservation is { } reservation)
                    return reservation.priority;
                return 0;
            }
        }

        /// <summary>
        /// Must be read under _syncObject. It matches on the caller's context, so the answer
        /// depends on the calling thread.
        /// </summary>
        Reservation ThisReservation { get { return reservations.SingleOrDefault(r => r.context == Reservation.ThisContext); } }

        /// <summary>
        /// Determine if this agency has to be before some other
        /// </summary>
        /// <param name="agency">The other agency</param>
        /// <param name="returnWhenTimeIsEqual">Applies when the agencies belongs to the same reservation(duplicate request) that means start times are same</param>
        public bool Before(Agency agency, bool returnWhenTimeIsEqual)
        {
            Reservation thisReservation;
            long startTime = 0;
            using (agency._syncObject.EnterScope())
            {
                if ((thisReservation = agency.ThisReservation) != null)
                    startTime = thisReservation.startTime;
            }
            using (_syncObject.EnterScope())
            {
                // The reservation is looked up in the other agency but compared with this agency's
                // list. With none found there, any entry here counts as earlier.
                if (thisReservation is null)
                    return reservations.Count > 0;
                // True if any reservation here started earlier. Equal start times give
                // returnWhenTimeIsEqual instead.
                return reservations.Any(r => r.startTime != startTime
                                                 ? r.startTime < startTime
                                                 : returnWhenTimeIsEqual);
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Agency:");
            foreach (var reservation in reservations)
            {
                builder.Append("    ");
                builder.AppendLine(reservation.ToString());
            }
            return builder.ToString();
        }
    }
}

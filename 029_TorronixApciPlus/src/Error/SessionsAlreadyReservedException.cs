using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Exception to signal that sessions are already reserved by another thread.
    /// </summary>
    public class SessionsAlreadyReservedException : Exception
    {
        internal SessionsAlreadyReservedException(object reserver, object requester)
            : base(CreateMsg(reserver, requester))
        {
            Reserver = reserver;
            Requester = requester;
        }

        private static string CreateMsg(object reserver, object requester)
        {
            // Both reserver and requester must be non-null; otherwise building the message throws
            // before the exception exists.
            return string.Format("Sessions cannot be reserved by {0}. Already reserved by {1}.",
                                 requester.GetType().Name, reserver.GetType().Name);
        }

        /// <summary>
        /// The already reserving object.
        /// </summary>
        public object Reserver { get; private set; }
        /// <summary>
        /// The requesting object.
        /// </summary>
        public object Requester { get; private set; }
    }

    /// <summary>
    /// Exception to signal that sessions are reserved by another thread.
    /// </summary>
    public class SessionsReservedException : Exception
    {
        internal SessionsReservedException(object reserver)
            : base(CreateMsg(reserver))
        {
            Reserver = reserver;
        }

        private static string CreateMsg(object reserver)
        {
            // Only the reserver's type name is shown, so two reservers of the same type give the
            // same message.
            return string.Format("Sessions are reserved by {0} object.",
                                 reserver.GetType().Name);
        }

        /// <summary>
        /// The already reserving object.
        /// </summary>
        public object Reserver { get; private set; }
    }
}

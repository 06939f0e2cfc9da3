using System;
using Torronix.ApciPlus.Architecture.Sessions;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Base class for session exceptions.
    /// </summary>
    public abstract class SessionException : Exception
    {
        /// <summary>
        /// Constructs a <see cref="SessionException"/>.
        /// </summary>
        protected SessionException()
        {
        }

        /// <summary>
        /// Constructs a <see cref="SessionException"/>.
        /// </summary>
        /// <param name="message">The error message.</param>
        protected SessionException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The session with which the exception is associated.
        /// </summary>
        public ISession Session { get; internal set; }
    }

    /// <summary>
    /// Exception to be thrown when a session is reserved by another thread.
    /// </summary>
    public class SessionAlreadyReservedException : SessionException
    {
        internal SessionAlreadyReservedException(ISession session)
            : base(string.Format("Could not reserve session {0}, it is reserved by another thread.", session))
        {
            // The message is built from the session's ToString before the session is assigned.
            Session = session;
        }
        /// <summary>
        /// This constructor leaves Session null unless the caller sets the internal setter
        /// afterwards.
        /// </summary>
        internal SessionAlreadyReservedException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Exception to be thrown when a session is being accessed by other threads.
    /// </summary>
    public class SessionActiveException : SessionException
    {
        internal SessionActiveException(ISession session)
            : base(string.Format("Could not reserve session {0}, it is being accessed by other thread(s).", session))
        {
            // This is a different type from the generic SessionActiveException; catching one does
            // not catch the other.
            Session = session;
        }
    }

    /// <summary>
    /// Exception to be thrown when sessions can not be reserved since a non-default diagnostic session is running.
    /// </summary>
    public class DiagnosticSessionIsRunningException : SessionException
    {
        internal DiagnosticSessionIsRunningException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Exception to be thrown when sessions can not re reserved since they're shut down.
    /// </summary>
    public class AutomaticSessionHandlingOffException : SessionException
    {
        internal AutomaticSessionHandlingOffException(string message)
            : base(message)
        {
        }
    }
}

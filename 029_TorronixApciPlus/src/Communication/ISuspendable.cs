using System.Threading;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Describes an instance that can be suspended and resumed.
    /// </summary>
    public interface ISuspendable
    {
        /// <summary>
        /// The object used to synchronize access to this instance.
        /// </summary>
        Lock SyncRoot { get; }

        /// <summary>
        /// True while the instance is suspended.
        /// </summary>
        bool Suspended { get; }

        /// <summary>
        /// Current connection state.
        /// </summary>
        ConnectionState State { get; }

        /// <summary>
        /// Suspends on behalf of the given connection.
        /// </summary>
        void Suspend(Connection connection);

        /// <summary>
        /// Resumes and returns whether that succeeded.
        /// </summary>
        bool Resume();

        /// <summary>
        /// Resumes and applies the settings again.
        /// </summary>
        void ResumeAndApplySettings();

        /// <summary>
        /// Raised on Suspended and Resumed changes.
        /// </summary>
        event SuspendEvent Changing;
    }
}

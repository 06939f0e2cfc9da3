using System.ComponentModel;

namespace Torronix.ApciPlus.Architecture.Commands.BroadcastControl
{
    /// <summary>
    /// Class for asynchronous broadcast control progress event params
    /// </summary>
    public class BroadcastControlProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Carries only a percentage and user state, with no partial data.
        /// </summary>
        internal BroadcastControlProgressChangedEventArgs(int progressPercentage, object userState)
        : base(progressPercentage, userState)
        {
        }
    }
}

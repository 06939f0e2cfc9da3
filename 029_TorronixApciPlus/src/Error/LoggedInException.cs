/*
 * Raised when an activity that needs the logged-out state is tried while logged in. Activity
 * "Export" yields "Logged in. <Export> requires logged out state."
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class LoggedInException : Exception
    {
        internal LoggedInException(string activityRequiringLoggedOutState) : base(CreateMessage(activityRequiringLoggedOutState))
        {
        }

        private static string CreateMessage(string activity)
        {
            return string.Format("Logged in. <{0}> requires logged out state.", activity);
        }
    }
}

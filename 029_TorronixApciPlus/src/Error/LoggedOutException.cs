/*
 * Raised when an activity that needs a login is tried while logged out. Activity "Export" yields
 * "Not logged in. <Export> requires logged in state.", and nothing else is stored.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class LoggedOutException : Exception
    {
        internal LoggedOutException(string activityRequiringLoggedInState) : base(CreateMessage(activityRequiringLoggedInState))
        {
        }

        private static string CreateMessage(string activity)
        {
            return string.Format("Not logged in. <{0}> requires logged in state.", activity);
        }
    }
}

/*
 * Holds the login expiry constant, hidden from the debugger.
 */
using System.Diagnostics;
namespace Torronix.ApciPlus.Tools
{
    internal class AuthorizationConstants
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal const ushort DaysToExpireLogin = 90;
    }
}

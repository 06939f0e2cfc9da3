/*
 * Carries a password string and a block of user-data bytes together as one login, both set once in
 * the constructor.
 */
using System.Diagnostics;

namespace Torronix.ApciPlus.Tools
{
    internal class ApciPlusLogin
    {
        public ApciPlusLogin(string tea2PlusDataPassword, byte[] userData)
        {
            Tea2PlusDataPassword = tea2PlusDataPassword;
            UserData = userData;
        }

        /// <summary>
        /// Hidden from debugger variable windows so the password is not displayed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal string Tea2PlusDataPassword { get; private set; }

        public byte[] UserData { get; private set; }
    }
}

using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The security access level is not supported.
    /// </summary>
    public class AccessLevelNotSupportedException : Exception
    {
        internal AccessLevelNotSupportedException(byte accessLevel)
            : base(string.Format("Access level {0} is not supported.", accessLevel))
        {
            AccessLevel = accessLevel;
        }

        public byte AccessLevel { get; private set; }
    }
}

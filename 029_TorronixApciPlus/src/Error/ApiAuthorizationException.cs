using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The API call is not authorized.
    /// </summary>
    public class ApiAuthorizationException : Exception
    {
        internal ApiAuthorizationException(string message)
            : base(message)
        {
        }
    }
}

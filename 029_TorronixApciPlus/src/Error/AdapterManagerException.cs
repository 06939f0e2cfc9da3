using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The adapter manager could not complete the operation.
    /// </summary>
    public class AdapterManagerException : Exception
    {
        internal AdapterManagerException(string message)
            : base(message)
        {
        }
    }
}

/*
 * Base class with a flag for connect error logging, false by default.
 */
using System.Runtime.CompilerServices;

namespace Torronix.ApciPlus.Communication
{   
    public abstract class InternalAdapter
    {
        internal virtual bool IsErrorLoggingForConnectDisabled { get; set; } = false;
    }
}

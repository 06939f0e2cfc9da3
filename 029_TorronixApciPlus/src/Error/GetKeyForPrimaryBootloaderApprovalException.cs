/*
 * Wraps a failure to obtain the bootloader approval key in a fixed message and keeps the cause as
 * the inner exception.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class GetKeyForPrimaryBootloaderApprovalException : Exception
    {
        internal GetKeyForPrimaryBootloaderApprovalException(Exception inner)
            : base("Failed to get bootloader approval key.", inner)
        {
        }
    }
}

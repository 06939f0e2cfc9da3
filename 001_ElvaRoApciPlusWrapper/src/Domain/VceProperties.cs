/*
 * Flags selecting log items; GetMidsAndData equals GetLogMids combined with GetLogData.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    [Flags]
    public enum VceProperties
    {
        GetLogMids = 1,

        GetLogData = 2,

        GetMidsAndData = 3,
    }
}

/*
 * Looks up captions for any number of PID numbers in one call.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IPidDataSource : IDataSource, IDisposable
    {
        PidCaptionResults GetPidCaptions(params short[] pidNumbers);
    }
}

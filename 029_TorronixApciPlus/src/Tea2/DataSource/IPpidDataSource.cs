/*
 * Looks up captions for any number of PPID numbers in one call.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IPpidDataSource : IDataSource, IDisposable
    {
        PpidCaptionResults GetPpidCaptions(params short[] ppidNumbers);
    }
}

/*
 * Looks up captions for one or more FMI bytes in one call.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IFmiCaptionDataSource : IDataSource, IDisposable
    {
        FmiCaptionResults GetFmiCaptions(params byte[] fmis);
    }
}

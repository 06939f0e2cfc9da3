/*
 * SID caption lookups scoped to a MID, for one SID or for several in one call.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface ISidDataSource : IDataSource, IDisposable
    {
        string GetSidCaption(byte mid, short sid);

        SidCaptionResults GetSidCaptionsForMid(byte mid, params short[] sidNumbers);
    }
}

/*
 * Caption lookups scoped to a MID: PSID captions, and captions for PSID and FMI pairs.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IPsidDataSource : IDataSource, IDisposable
    {
        PsidCaptionResults GetPsidCaptionsForMid(byte Mid, params short[] psidNumbers);

        PsidFmiCaptionsResult GetPsidFmiCaptions(byte Mid, params PsidFmiTuple[] psidFmi);
    }
}

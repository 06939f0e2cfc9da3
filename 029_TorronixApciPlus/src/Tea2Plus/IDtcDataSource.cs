/*
 * Data source for DTC texts: failure type captions keyed by byte, status captions keyed by status
 * byte, and a SOVD severity per DTC for an MSW part number.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities.Enums;

namespace Torronix.ApciPlus.Tea2Plus;

public interface IDtcDataSource : IDataSource
{
    IDictionary<byte, string> GetDtcFailureTypeCaptions(
        Dtc[] dtc);

    IDictionary<DtcStatusByte, string> GetDtcStatusCaptions();

    IDictionary<Dtc, SovdSeverity> GetSovdSeverity(
        Dtc[] dtc, string mswPartNumber);
}

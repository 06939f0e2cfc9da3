/*
 * Data source that looks up software information by part number.
 */
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2Plus;

public interface ISoftwareInformationSource : IDataSource
{
    SoftwareInformation GetSoftwareInformation(string softwarePartnumber);
}

/*
 * Data source that looks up hardware or PBL information and an assembly by part number string.
 */
using Torronix.ApciPlus.Architecture;
using Assembly = Torronix.ApciPlus.Tea2Plus.Entities.Assembly;

namespace Torronix.ApciPlus.Tea2Plus;

public interface IHardwareInformationSource : IDataSource
{
    HardwareInformation GetHardwareOrPblInformation(string partnumber);
    Assembly GetAssembly(string hardwarePartnumber);
}

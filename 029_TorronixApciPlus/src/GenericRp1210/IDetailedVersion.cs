/*
 * Reads firmware and DLL file version strings for a given open connection.
 */
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.GenericRp1210
{
    public interface IDetailedVersion
    {
        string GetFirmwareVersion(IConnection connection);

        string GetDllFileVersion(IConnection connection);
    }
}

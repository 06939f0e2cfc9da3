using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Uwa0020;

// NOTE: The first version of the vciplusdevicecom120.dll does not support the CommonInformation structure.
// If the user uses the old dlls, and the first hardware version, there must be a possibility to recognize what parts from this class that can be used.
public interface IUwaAdminServices
{
    /// <summary>
    /// Reads the adapter's information and setup.
    /// </summary>
    UwaInformationSetup ReadUwaInformationSetup();
    /// <summary>
    /// Writes the setup back to the adapter.
    /// </summary>
    void WriteUwaInformationSetup( UwaInformationSetup uwaInformationSetup );

    /// <summary>
    /// Returns the fault records stored on the adapter.
    /// </summary>
    IList<UwaFaultData> GetFaultList();
    void ClearFaultList();

    /// <summary>
    /// Flashes the image; when resetAfterUpgrade is set, the adapter restarts afterwards.
    /// </summary>
    FirmwareUpgradeObject UpgradeFirmware( string imageFile, bool resetAfterUpgrade );
    void ResetToDefaultConfiguration();

    /// <summary>
    /// Current WLAN signal strength.
    /// </summary>
    int GetSignalStrength();

    /// <summary>
    /// Reads the firmware version out of an image file.
    /// </summary>
    Version GetVersionForFirmware( string imageFile );
}

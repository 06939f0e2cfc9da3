namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// The adapter's setup, information and status as read together through the admin interface.
/// The setup is a field so that it can be written back by reference, and the wireless setups
/// change it in place.
/// </summary>
public class UwaInformationSetup
{
    internal UwaAdminSetup uwaAdminSetup;
    internal UwaInfo uwaInfo;
    internal UwaStatus uwaStatus;

    public UwaInformationSetup(UwaAdminSetup uwaAdminSetup, UwaInfo uwaInfo, UwaStatus uwaStatus)
    {
        this.uwaAdminSetup = uwaAdminSetup;
        this.uwaInfo = uwaInfo;
        this.uwaStatus = uwaStatus;
    }
}

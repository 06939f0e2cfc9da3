namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Fault status derived from the DTC status byte.
    /// </summary>
    public enum Status
    {
        Active = 0,
        Inactive = 1,
        Unidentified = 2,
        VerifiedOK = 3,
        Undefined = 4,
    }
}

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Positive response service identifiers that confirm parameters carry as their SI
    /// (request identifier plus 0x40).
    /// </summary>
    public enum DataServices : byte
    {
        DiagnosticSessionControl = 0x50,
        ECURest = 0x51,
        ClearDiagnosticInformation = 0x54,
        CommunicationControl = 0x68,
        DynamicDataIdentifier = 0x6C,
        InputOutputControlByIdentifier = 0x6F,
        ControlDTCSetting = 0xC5,
    }
}

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Sub-functions of LinkControl (0x87): the two verify steps and the transition itself.
    /// </summary>
    public enum LinkControlType : byte
    {
        verifyBaudrateTransitionWithFixedBaudrate = 0x01,
        verifyBaudrateTransitionWithSpecificBaudrate = 0x02,
        transitionBaudrate = 0x03,
    }
}

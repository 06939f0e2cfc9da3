namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Common
{
    /// <summary>
    /// The inputOutputControlParameter of InputOutputControlByIdentifier (0x2F); the values
    /// follow Architecture.Commands.ControlAction one to one.
    /// </summary>
    public enum InputOutputControl : byte
    {
        ReturnControlToECU = 0x00,
        ResetToDefault = 0x01,
        FreezeCurrentState = 0x02,
        ShortTermAdjustment = 0x03,
    }
}

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// The transmission mode of ReadDataByPeriodicIdentifier (0x2A); the three rates follow
    /// Architecture.Commands.ReadPeriodicDataSpeed one to one.
    /// </summary>
    public enum TransmissionMode : byte
    {
        sendAtSlowRate = 0x01,
        sendAtMediumRate = 0x02,
        sendAtFastRate = 0x03,
        stopSending = 0x04,
    }
}

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// ISO 14229 negative response codes, the third byte of a 0x7F reply.
    /// </summary>
    public enum NegativeResponseCode : byte
    {
        GeneralReject = 0x10,
        SubFunctionNotSupported = 0x12,
        IncorrectMessageLengthOrInvalidFormat = 0x13,
        ConditionsNotCorrect = 0x22,
        RequestOutOfRange = 0x31,
        InvalidKey = 0x35,
        ExceedNumberOfAttempts = 0x36,
    }
}

/*
 * RP1210 command numbers, cast to short for the commandNumber argument of SendCommand; for
 * example, SetJ1708Baud is passed as 305. The values are sparse, so the numbers in between have no
 * name.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum Command
    {
        SetAllFilterStatesToPass = 3,
        SetMessageFilteringForCan = 5,
        SetMessageFilteringForJ1708 = 7,
        SetMessageFilteringForIso15765 = 9,
        GenericDriverCommand = 14,
        SetJ1708Mode = 15,
        EchoTransmittedMessages = 16,
        SetAllFilterStatesToDiscard = 17,
        SetMessageReceive = 18,
        SetIso15765FlowControl = 34,
        ClearIso15765FlowControl = 35,
        SetJ1939Baud = 37,
        SetIso15765Baud = 38,
        GetProtocolConnectionSpeed = 45,
        GetWirelessState = 48,
        SetBlockingTimeout = 215,
        SetJ1708Baud = 305
    }
}

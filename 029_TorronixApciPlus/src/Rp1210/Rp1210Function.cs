/*
 * Names each RP1210 call of IRp1210DynamicLoader except SendMessageDoIP, numbered 0 to 10.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum Rp1210Function
    {
        ClientConnect,
        ClientDisconnect,
        ReadVersion,
        ReadDetailedVersion,
        GetHardwareStatus,
        SendMessage,
        ReadMessage,
        SendCommand,
        GetErrorMsg,
        GetLastErrorMsg,
        Ioctl
    }
}

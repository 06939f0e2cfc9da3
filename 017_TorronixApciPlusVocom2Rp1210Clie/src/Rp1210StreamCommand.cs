/*
 * RP1210 stream command codes, numbered from 1 (ClientConnect) through 8 (Ioctl), stored as uint.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public enum Rp1210StreamCommand: uint {
        ClientConnect = 1,
        ClientDisconnect,
        SendMessage,
        ReadMessage,
        ReadDetailedVersion,
        SendCommand,
        GetHardwareStatus,
        Ioctl,
    };
}

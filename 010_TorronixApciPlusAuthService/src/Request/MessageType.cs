/*
 * Numeric codes for message kinds, 0 through 4, pinned with explicit values.
 */
namespace Torronix.ApciPlus.AuthService.Request
{
    public enum MessageType : int
    {
        Init = 0x00,
        AuthReq1 = 0x01,
        AuthReq2 = 0x02,
        AuthResp = 0x03,
        Diagnostics = 0x04
    }
}

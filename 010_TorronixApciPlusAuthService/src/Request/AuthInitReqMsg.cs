/*
 * Request model for the initial message: a shared message header plus a one-byte mode value.
 */
namespace Torronix.ApciPlus.AuthService.Request
{
    public class AuthInitReqMsg
    {
        public AuthMsgHeader Header { get; set; }
        public byte Mode { get; set; }
    }
}

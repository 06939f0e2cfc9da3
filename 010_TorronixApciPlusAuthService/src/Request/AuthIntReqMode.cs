namespace Torronix.ApciPlus.AuthService.Request
{
    /// <summary>
    /// The mode byte of the init request (AuthInitReqMsg.Mode).
    /// </summary>
    public enum AuthIntReqMode : byte
    {
        AUTH_MODE_AIC_VPO = 0x00
    }
}

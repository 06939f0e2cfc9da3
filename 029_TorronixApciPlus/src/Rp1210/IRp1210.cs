/*
 * Entry point for RP1210: connecting returns an IRp1210Connection that carries its own client id.
 * Version and error texts come back as out strings.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public interface IRp1210 
    {
        IRp1210Connection ClientConnect(short deviceId, string protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs);

        void ReadVersion(out string dllMajorVersion, out string dllMinorVersion, out string apiMajorVersion, out string apiMinorVersion);

        short GetErrorMsg(short errorCode, out string description);
    }
}

/*
 * Wraps the RP1210 entry points of an adapter library behind an interface that must be disposed
 * when done. Most calls return a short status. IRp1210Connection offers the same calls without an
 * explicit client id.
 */
using System;
using System.Text;

namespace Torronix.ApciPlus.GenericRp1210
{
    public interface IRp1210DynamicLoader : IDisposable
    {
        bool IsRp1210A { get; }
        
        string Rp1210Version { get; }

        bool IsRP1210C { get; }

        int? GetHardwareStatusLengthOverride();

        /// <summary>
        /// The inputPort default of 27015 is compiled into each call site, so changing it means
        /// rebuilding the callers.
        /// </summary>
        short ClientConnect(int client, short deviceID, string protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs, int inputPort = 27015);

        short ClientDisconnect(short clientID);

        /// <summary>
        /// messageSize is a short, so one message is limited to 32767 bytes here, even though
        /// IRp1210Connection takes an int size.
        /// </summary>
        short SendMessage(short clientID, byte[] clientMessage, short messageSize, short notifyStatusOnTx, short blockOnSend);

        short SendMessageDoIP(short clientID, byte[] clientMessage);

        short ReadMessage(short clientId, byte[] apiMessage, short bufferSize, short blockOnRead);

        short SendCommand(short commandNumber, short clientId, byte[] clientCommand, short messageSize);

        /// <summary>
        /// The caller allocates each StringBuilder and reads it after the call returns.
        /// </summary>
        void ReadVersion(System.Text.StringBuilder dllMajorVersion, System.Text.StringBuilder dllMinorVersion, System.Text.StringBuilder apiMajorVersion, System.Text.StringBuilder apiMinorVersion);

        short ReadDetailedVersion(short clientID, System.Text.StringBuilder apiVersionInfo, System.Text.StringBuilder dllVersionInfo, System.Text.StringBuilder fwVersionInfo);

        short GetErrorMsg(short errorCode, System.Text.StringBuilder description);

        short GetLastErrorMsg(short errorCode, out int subErrorCode, System.Text.StringBuilder description, short clientId);

        short GetHardwareStatus(short clientID, byte[] clientInfo, short infoSize, short blockOnRequest);

        short Ioctl(short clientId, int ioctlId, IntPtr input, IntPtr output);
    }
}

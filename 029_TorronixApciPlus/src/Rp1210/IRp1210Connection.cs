/*
 * Represents one connected RP1210 client. Each call mirrors IRp1210DynamicLoader but takes no
 * client id, using ClientId instead, and returns texts as out strings.
 */
using System;

namespace Torronix.ApciPlus.Rp1210
{
    public interface IRp1210Connection : Communication.ICarrier, IEquatable<Communication.ICarrier>
    {
        IRp1210 Rp1210 { get; }

        short ClientId { get; }

        short ClientDisconnect();

        /// <summary>
        /// messageSize is an int here but a short at the loader, so sizes above 32767 cannot pass
        /// through unchanged.
        /// </summary>
        short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend);

        int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead);

        short ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo, out string fwVersionInfo);

        short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest);

        short SendCommand(short commandNumber, byte[] clientCommand, short messageSize);

        short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description);

        short Ioctl(int ioctlId, IntPtr input, IntPtr output);
    }
}

using System;
using System.Text;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Uwa0020
{
    /// <summary>
    /// An RP1210 client of the adapter: every call goes to the adapter's native driver with this
    /// client id.
    /// </summary>
    internal class UwaConnection : Rp1210Connection
    {
        /// <summary>
        /// Capacity of the buffer the driver writes its error text into.
        /// </summary>
        private const int ErrorDescriptionLength = 160;

        private readonly Uwa uwa;

        internal UwaConnection(short clientId, Uwa uwa)
            : base(clientId, uwa)
        {
            this.uwa = uwa;
        }

        public override short ClientDisconnect()
        {
            return uwa.UwaImplementation.ClientDisconnect(ClientId);
        }

        public override short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend)
        {
            // messageSize must fit a short (at most 32767); the driver's fourth argument is always
            // 0 here.
            return uwa.UwaImplementation.SendMessage(ClientId, clientMessage, (short)messageSize, 0, blockOnSend);
        }

        public override int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead)
        {
            // bufferSize must fit a short as well, so buffers above 32767 bytes are out of range.
            return uwa.UwaImplementation.ReadMessage(ClientId, apiMessage, (short)bufferSize, blockOnRead);
        }

        public override short ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo, out string fwVersionInfo)
        {
            // One more than the maximum length leaves room for a terminator.
            var apiVersion = new StringBuilder(DetailedVersionInfoMaxLength + 1);
            var dllVersion = new StringBuilder(DetailedVersionInfoMaxLength + 1);
            var fwVersion = new StringBuilder(DetailedVersionInfoMaxLength + 1);
            short status = uwa.UwaImplementation.ReadDetailedVersion(ClientId, apiVersion, dllVersion, fwVersion);
            apiVersionInfo = apiVersion.ToString();
            dllVersionInfo = dllVersion.ToString();
            fwVersionInfo = fwVersion.ToString();
            return status;
        }

        /// <summary>
        /// The status block is as long as the adapter generation reports it.
        /// </summary>
        public override short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest)
        {
            // The array length always equals the size passed to the driver, since both come from
            // one read.
            int size = uwa.UwaImplementation.HardwareInfoSize;
            clientInfo = new byte[size];
            return uwa.UwaImplementation.GetHardwareStatus(ClientId, clientInfo, (short)size, blockOnRequest);
        }

        public override short SendCommand(short commandNumber, byte[] clientCommand, short messageSize)
        {
            // Here the command number comes before the client id, unlike the other driver calls.
            return uwa.UwaImplementation.SendCommand(commandNumber, ClientId, clientCommand, messageSize);
        }

        public override short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description)
        {
            var lastError = new StringBuilder(ErrorDescriptionLength);
            // The client id is the last argument to this driver call.
            short status = uwa.UwaImplementation.GetLastErrorMsg(errorCode, out subErrorCode, lastError, ClientId);
            description = lastError.ToString();
            return status;
        }

        public override short Ioctl(int ioctlId, IntPtr input, IntPtr output)
        {
            return uwa.UwaImplementation.Ioctl(ClientId, ioctlId, input, output);
        }
    }
}

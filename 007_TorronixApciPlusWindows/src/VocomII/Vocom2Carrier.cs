/*
 * Carries RP1210 traffic for one connected client through the native vcomII32.dll, with each
 * override forwarding to the matching driver export using the client id held by the base
 * connection. Most calls write a trace entry before and after the native call, and message
 * contents are logged as at most their first 20 bytes. The static ClientConnect yields the client
 * id that the carrier is built around, and every later call, including disconnect, reuses that id.
 * The EOL switch is reached only through IConnectionWithEol and sends a driver command that must
 * return 0.
 */
using log = Torronix.ApciPlus.Logging.DoubleLog;
using FA = Torronix.ApciPlus.Utilities.FormattedArray<byte>;
using System;
using System.Runtime.InteropServices;
using System.Text;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Windows.VocomII
{
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    internal class Vocom2Carrier : Rp1210Connection, IConnectionWithEol
    {
        private static log log = new("Vocom2Carrier");

        /// <summary>
        /// Declares the native driver exports; all but ReadVersion return the driver's short status
        /// code, and the wrappers pass it through unchanged.
        /// </summary>
        internal static class VCOMII32Dll
        {
            /// <summary>
            /// Kept private so callers go through ClientConnect, which traces the device id and
            /// protocol around the call.
            /// </summary>
            [DllImport("vcomII32.dll", EntryPoint = "RP1210_ClientConnect", CharSet = CharSet.Ansi)]
            static extern short RP1210_ClientConnect(
                        int Client,
                        short DeviceID,
                        [MarshalAs(UnmanagedType.LPStr)] string Protocol,
                        int TxBufferSize,
                        int RcvBufferSize,
                        short IsAppPacketizingIncomingMsgs);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_ClientDisconnect", CharSet = CharSet.Ansi)]
            public static extern short ClientDisconnect(short ClientID);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_SendMessage", CharSet = CharSet.Ansi)]
            public static extern short SendMessage(short ClientID, byte[] ClientMessage, short MessageSize,
                        short NotifyStatusOnTx, short BlockOnSend);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_ReadMessage", CharSet = CharSet.Ansi)]
            public static extern short ReadMessage(short ClientID, byte[] APIMessage, short BufferSize,
                                                   short BlockOnRead);

            /// <summary>
            /// Two overloads bind the same export: one marshals a managed byte array and the other
            /// passes a raw pointer that the caller owns.
            /// </summary>
            [DllImport("vcomII32.dll", EntryPoint = "RP1210_SendCommand", CharSet = CharSet.Ansi)]
            public static extern short SendCommand(short CommandNumber, short ClientId, byte[] ClientCommand, short MessageSize);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_SendCommand", CharSet = CharSet.Ansi)]
            public static extern short SendCommand(short CommandNumber, short ClientId, IntPtr ClientCommand, short MessageSize);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_ReadVersion", CharSet = CharSet.Ansi)]
            public static extern void ReadVersion(StringBuilder DLLMajorVersion, StringBuilder DLLMinorVersion,
                                                  StringBuilder APIMajorVersion, StringBuilder APIMinorVersion);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_ReadDetailedVersion", CharSet = CharSet.Ansi)]
            public static extern short ReadDetailedVersion(short ClientID, StringBuilder APIVersionInfo,
                        StringBuilder DLLVersionInfo, StringBuilder FWVersionInfo);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_GetErrorMsg", CharSet = CharSet.Ansi)]
            public static extern short GetErrorMsg(short ErrorCode, StringBuilder Description);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_GetLastErrorMsg", CharSet = CharSet.Ansi)]
            public static extern short GetLastErrorMsg(short ErrorCode, out int subErrorCode, StringBuilder Description, short ClientID);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_GetHardwareStatus", CharSet = CharSet.Ansi)]
            public static extern short GetHardwareStatus(short ClientID, byte[] ClientInfo,
                                                         short InfoSize, short BlockOnRequest);

            [DllImport("vcomII32.dll", EntryPoint = "RP1210_Ioctl", CharSet = CharSet.Ansi)]
            public static extern short Ioctl(short ClientID, int nIoctlID, IntPtr Input, IntPtr Output);            
            
            /// <summary>
            /// The returned short is logged and returned unchanged with no check, so telling a
            /// client id from an error code is left to the caller.
            /// </summary>
            public static short ClientConnect(int Client, short DeviceID, string Protocol,
                        int TxBufferSize, int RcvBufferSize,
                        short IsAppPacketizingIncomingMsgs)
            {
                log.Private.Trace("ClientConnect DeviceId({0}), {1}", DeviceID, Protocol);
                var res = RP1210_ClientConnect(Client, DeviceID, Protocol, TxBufferSize, RcvBufferSize,
                    IsAppPacketizingIncomingMsgs);
                log.Private.Trace("ClientConnect return ClientId({0}), {1}", res, Protocol);
                return res;
            }
        }

        /// <summary>
        /// Every carrier starts with a GenericRp1210CMessageFactory as its message factory.
        /// </summary>
        public Vocom2Carrier(short clientId, Rp1210Adapter rp1210Adapter) : base(clientId, rp1210Adapter) {
            MessageFactory = new GenericRp1210CMessageFactory();
        }

        public override short ClientDisconnect() {
            log.Private.Trace("ClientDisconnect ClientId({0})", clientId);
            var res = VCOMII32Dll.ClientDisconnect(clientId);
            log.Private.Trace("ClientDisconnect ClientId({0}) ret= {1}", clientId, res);
            return res;
        }

        /// <summary>
        /// Sends with status notification off; messageSize is narrowed to short by an unchecked
        /// cast, so values above 32767 wrap.
        /// </summary>
        public override short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend) {
            log.Private.Trace("SendMessage ClientId({0}), Blocking = {1}, size= {2}, message: {3}", clientId,
                blockOnSend, messageSize, new FA(clientMessage, Math.Min(20, messageSize)));
            var res = VCOMII32Dll.SendMessage(clientId, clientMessage, (short)messageSize, 0,
                blockOnSend);
            log.Private.Trace("SendMessage ret={0}", res);
            return res;
        }

        /// <summary>
        /// The driver's return value is both the byte count and the error channel. A positive value
        /// is logged with up to 20 bytes of the buffer, anything else is logged with an empty
        /// message, and both are returned unchanged.
        /// </summary>
        public override int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead) {
            log.Private.Trace("ReadMessge ClientId({0}), Blocking = {1} BufferSize = {2}", base.ClientId, blockOnRead,
                bufferSize);
            short size = VCOMII32Dll.ReadMessage(clientId, apiMessage, (short)bufferSize, blockOnRead);
            log.Private.Trace("ReadMessage ClientId({0}), Ret = {1} Message = {2}", base.ClientId, size,
                size > 0 ? new FA(apiMessage, Math.Min(20, (int)size)).ToString() : "");
            return size;
        }

        public override short ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo,
                                                  out string fwVersionInfo) {
            // Each version string gets a builder with capacity 17, which the driver fills in
            // place.
            StringBuilder APIVersionInfo = new StringBuilder(17);
            StringBuilder DLLVersionInfo = new StringBuilder(17);
            StringBuilder FWVersionInfo = new StringBuilder(17);

            short res = VCOMII32Dll.ReadDetailedVersion(clientId, APIVersionInfo, DLLVersionInfo, FWVersionInfo);

            // A status of 0 copies all three strings out; any other status sets all three outputs
            // to null, so callers must check the result before using them.
            if (res == 0) {
                apiVersionInfo = APIVersionInfo.ToString();
                dllVersionInfo = DLLVersionInfo.ToString();
                fwVersionInfo = FWVersionInfo.ToString();
                return res;
            }
            else {
                apiVersionInfo = null;
                dllVersionInfo = null;
                fwVersionInfo = null;
                return res;
            }
        }

        public override short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest) {
            // The buffer is sized by HardwareStatusInfoSize, and the same value tells the driver
            // how many bytes it may write.
            byte[] info = new byte[HardwareStatusInfoSize];

            log.Private.Trace("GetHardwareStatus ClientId({0})", clientId);

            short res = VCOMII32Dll.GetHardwareStatus(clientId, info, HardwareStatusInfoSize, blockOnRequest);

            // On success the full 64-byte buffer is returned; on failure an empty array is
            // returned rather than null, so callers can read Length without a null check.
            if (res == 0) {
                log.Private.Trace("GetHardwareStatus ClientId({0}), Ret = {1} clientIfno = {2}", clientId, res,
                                    new FA(info));
                clientInfo = info;
            }
            else
            {
                log.Private.Trace("GetHardwareStatus ClientId({0}), Ret = {1}", clientId, res);
                clientInfo = Array.Empty<byte>();
            }
            return res;
        }

        public short HardwareStatusInfoSize {
            get {
                return 64;
            }
        }

        /// <summary>
        /// messageSize is passed through as given and is not checked against the length of
        /// clientCommand.
        /// </summary>
        public override short SendCommand(short commandNumber, byte[] clientCommand, short messageSize) {
            log.Private.Trace("SendCommand  ClientId({0}), CommandNumber={1}, ClientCommand={2}", base.ClientId,
                              commandNumber, FA.Format(clientCommand));
            short res = VCOMII32Dll.SendCommand(commandNumber, clientId, clientCommand, messageSize);
            log.Private.Trace("SendCommand  ClientId({0}), Ret = {1}, ClientCommand={2} ", clientId, res,
                              FA.Format(clientCommand));
            return res;
        }

        /// <summary>
        /// The driver fills both the sub-error code and the description for the given error code of
        /// this client, and description is set whatever status comes back.
        /// </summary>
        public override short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description) {
            // The description buffer has room for 80 characters, so a long driver message fits it.
            var subError = new StringBuilder(80);
            short res = VCOMII32Dll.GetLastErrorMsg(errorCode, out subErrorCode, subError, base.ClientId);
            description = subError.ToString();
            return res;
        }

        /// <summary>
        /// The pointers go straight to the driver; the caller owns the memory behind input and
        /// output and must keep it valid for the whole call.
        /// </summary>
        public override short Ioctl(int ioctlId, nint input, nint output) {
            log.Private.Trace("Ioctl client={0}, ioctlId={1}", clientId, ioctlId);
            return VCOMII32Dll.Ioctl(clientId, ioctlId, input, output);
        }

        private void SetEol(bool on) {
            // On is encoded as 1 and off as 0 in the second byte of the two-byte command, after
            // the EOL-state selector.
            byte set = (byte)(on ? 1 : 0);
            // Sends command number 14 with the payload {RP1210_GDC_SET_EOL_STATE, 0 or 1}; for
            // example, SetEolOn sends {selector, 1} with size 2.
            short res = SendCommand(14, new byte[] { (byte)Vocom2.GenericCommands.RP1210_GDC_SET_EOL_STATE, set }, 2);
            // Any non-zero status is raised as an exception carrying the requested state and the
            // code, so an EOL change never fails silently.
            if (res != 0) {
                throw new Exception($"SendCommand(SetEOL = {set}) returned {res}");
            }
        }

        /// <summary>
        /// Explicit interface implementations, so the EOL switch is reachable only through an
        /// IConnectionWithEol reference.
        /// </summary>
        void IConnectionWithEol.SetEolOff() {
            SetEol(false);
        }

        void IConnectionWithEol.SetEolOn() {
            SetEol(true);
        }
    }
}

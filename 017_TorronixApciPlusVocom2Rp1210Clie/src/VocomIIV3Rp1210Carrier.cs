/*
 * RP1210 connection that passes each call to a dynamically loaded RP1210 DLL for a Vocom adapter,
 * converting buffers and sizes to the short-based DLL signatures. A reset event makes ReadMessage
 * wait while ClientDisconnect runs, so a read does not enter the DLL during a disconnect. The
 * constructor requires a loader, switches to the RP1210C message factory when the adapter reports
 * version "c", and takes the hardware-status buffer length from the DLL when it gives one. Ioctl
 * is not supported and always throws.
 */
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.Checking;

namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public class VocomIIV3Rp1210Carrier : Rp1210Connection {
		private readonly BothLogs logBoth;

        private static readonly DoubleLog log = new DoubleLog(typeof (VocomIIV3Rp1210Carrier));


        protected readonly IRp1210DynamicLoader rp1210Dll;

        /// <summary>
        /// Starts signalled so reads proceed; only ClientDisconnect resets it, and it sets it again
        /// in its finally block.
        /// </summary>
        readonly ManualResetEvent okToCallRead = new ManualResetEvent(true);

        /// <summary>
        /// Default hardware-status length, replaced in the constructor by the loader's override
        /// when it has one.
        /// </summary>
        private readonly int hardwareInfoSize = 18;
        internal VocomIIV3Rp1210Carrier(short clientId, Vocom2V3 rp1210Adapter, IRp1210DynamicLoader rp1210Dll) :
            base(clientId, rp1210Adapter) {
			this.logBoth = new BothLogs(log);
		    // A missing loader is rejected here, before any DLL call is made.
		    Check.Require(logBoth, rp1210Dll != null, "rp1210Dll", "There must be a DynamicLoadedDll to create an VocomIIV3Rp1210Carrier.");
            this.rp1210Dll = rp1210Dll;
            // Ordinal match on lowercase "c" only; any other version keeps the base class's
            // message factory.
            if (rp1210Adapter.Rp1210Version.Equals("c", StringComparison.Ordinal)) {
                MessageFactory = new GenericRp1210CMessageFactory();
            }
            // Falls back to 18 when the loader gives no override.
            hardwareInfoSize = rp1210Dll?.GetHardwareStatusLengthOverride() ?? 18;
        }


        public override short ClientDisconnect() {
            using (log.Private.TraceMethod("ClientDisconnect")) {
                // Blocks new ReadMessage calls until the disconnect finishes.
                okToCallRead.Reset();
                short result = 0;
                // A short 10 ms pause lets a read already inside the DLL return before the client
                // is disconnected.
                Task.Delay(10).Wait();//Give sometime to make sure ReadMessage is finished
                try {
                    result = rp1210Dll.ClientDisconnect(clientId);
					if (result != 0) {
						log.Private.Warn("Client disconnect closed with {0}", result);
					}
				}
                catch (Exception e) {
					// Exceptions from the DLL are logged and swallowed, so the method still
					// returns the result, 0 here.
					log.Private.Error(e);
                }
                finally {
                    // Sets the event even when the DLL call fails, so readers are not left waiting
                    // forever.
                    okToCallRead.Set();
                }
                return result;
            }
        }

        public override short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend) {
            using (log.Private.TraceMethod("SendMessage")) {
                // Size is cast to short, so it must fit in 16 bits.
                return rp1210Dll.SendMessage(clientId, clientMessage, (short)messageSize, (short)0, blockOnSend);
            }
        }

        public override int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead) {

            using (log.Private.TraceMethod("ReadMessage")) {
                // Waits while a disconnect is in progress and proceeds at once otherwise.
                okToCallRead.WaitOne();
                return rp1210Dll.ReadMessage(clientId, apiMessage, (short)bufferSize, blockOnRead);
            }
        }

        public override short ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo, out string fwVersionInfo) {
            // Fixed capacity for each version string filled by the DLL; the out strings are set
            // only on a 0 return and are null otherwise.
            var apiInfo = new StringBuilder(17);
            var dllVersion = new StringBuilder(17);
            var fWVersion = new StringBuilder(17);

            short ret = rp1210Dll.ReadDetailedVersion(ClientId, apiInfo, dllVersion, fWVersion);
            if (ret == 0) {
                apiVersionInfo = apiInfo.ToString();
                dllVersionInfo = dllVersion.ToString();
                fwVersionInfo = fWVersion.ToString();

                return ret;
            }
            apiVersionInfo = null;
            dllVersionInfo = null;
            fwVersionInfo = null;

            return ret;
        }

        public override short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest) {
            // Buffer length comes from the DLL override or the default of 18.
            var info = new byte[hardwareInfoSize];
            var ret = rp1210Dll.GetHardwareStatus(clientId, info, (short)hardwareInfoSize, blockOnRequest);
            // Any nonzero return gives an empty array rather than a partly filled buffer.
            clientInfo = (ret == 0)? info: new byte[0];
            return ret;
        }

        public override short SendCommand(short commandNumber, byte[] clientCommand, short messageSize) {
            // The command number is cast to the Command enum only to make the trace readable.
            log.Private.Trace("Send command:{0}, data:{1}", (Command)commandNumber, new Utilities.FormattedArray<Byte>(clientCommand));
            return rp1210Dll.SendCommand(commandNumber, clientId, clientCommand, messageSize);
        }

        public override short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description) {
            // The DLL writes the error text into this 160-character buffer; the description is
            // returned whatever ret is.
            var builder = new StringBuilder(160);
            short ret = rp1210Dll.GetLastErrorMsg(errorCode, out subErrorCode, builder, clientId);
            description = builder.ToString();
            return ret;
        }

        public override short Ioctl(int ioctlId, IntPtr input, IntPtr output) {
            // Always throws on this carrier.
            throw new NotSupportedException("This is only enabled for Vocom2 as of now.");
        }
    }
}

/*
 * Loads an RP1210 adapter DLL at run time, binds its exported functions to managed delegates, and
 * exposes each one through a wrapper method that traces the call and its result. The constructor
 * does all the binding. It loads the library, resolves each export by name, and stores null for
 * any export the DLL lacks, so a missing function only shows up when its wrapper is called, as a
 * DynamicDllFunctionNotLoaded exception. The version string passed in decides which
 * ReadDetailedVersion signature is bound and whether GetLastErrorMsg is looked up at all. The
 * native handle stays open until Dispose or the finalizer frees it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.GenericRp1210
{
    /// <summary>
    /// Owns one native library handle. Every wrapper below calls through delegates bound from that
    /// handle in the constructor, so an instance is usable only between construction and disposal.
    /// </summary>
    internal class Rp1210DynamicLoader : IRp1210DynamicLoader, IDisposable
    {
        /// <summary>
        /// Used in the DynamicDllFunctionNotLoaded messages thrown by the wrappers; Dispose resets
        /// it to an empty string.
        /// </summary>
        private string dllPath;

        // ################################# RP1210 Dll commands
        private const string RP1210_ClientConnect = "RP1210_ClientConnect";
        private const string RP1210_ClientDisconnect = "RP1210_ClientDisconnect";
        private const string RP1210_SendMessage = "RP1210_SendMessage";
        private const string RP1210_ReadMessage = "RP1210_ReadMessage";
        private const string RP1210_SendCommand = "RP1210_SendCommand";
        private const string RP1210_ReadVersion = "RP1210_ReadVersion";
        private const string RP1210_ReadDetailedVersion = "RP1210_ReadDetailedVersion";
        private const string RP1210_GetErrorMsg = "RP1210_GetErrorMsg";
        private const string RP1210_GetLastErrorMsg = "RP1210_GetLastErrorMsg";
        private const string RP1210_GetHardwareStatus = "RP1210_GetHardwareStatus";

        /// <summary>
        /// Created only after the library has loaded and named from the DLL file name, so a load
        /// failure throws before any logger exists.
        /// </summary>
        private readonly DoubleLog log;
        /// <summary>The Rp1210 ClientConnect Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private ClientConnectDelegate clientConnect = null;

        /// <summary>The Rp1210 ClientDisconnect Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private ClientDisconnectDelegate clientDisconnect = null;

        /// <summary>The Rp1210 SendMessage Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private SendMessageDelegate sendMessage = null;

        /// <summary>The Rp1210 ReadMessage Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private ReadMessageDelegate readMessage = null;

        /// <summary>The Rp1210 SendCommand Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private SendCommandDelegate sendCommand = null;

        /// <summary>The Rp1210 ReadVersion Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private ReadVersionDelegate readVersion = null;

        /// <summary>The Rp1210 readDetailedVersionNoClient Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private ReadDetailedVersionNoClientDelegate readDetailedVersionNoClient = null;

        /// <summary>The Rp1210 readDetailedVersion Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private ReadDetailedVersionBDelegate readDetailedVersion = null;

        /// <summary>The Rp1210 GetErrorMsg Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private GetErrorMsgDelegate getErrorMsg = null;

        /// <summary>The Rp1210 GetLastErrorMsg Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private GetLastErrorMsgDelegate getLastErrorMsg = null;

        /// <summary>The Rp1210 GetHardwareStatus Function.
        /// See RP1210 documentation for detail.
        /// </summary>
        private GetHardwareStatusDelegate getHardwareStatus = null;

        // ################################# RP1210 Dll commands
        private IntPtr dllHandle;

        /// <summary>
        /// Inferred from the exports rather than from the version string: true when neither
        /// ReadDetailedVersion binding resolved, because the DLL exports no
        /// RP1210_ReadDetailedVersion.
        /// </summary>
        public bool IsRp1210A => readDetailedVersion == null && readDetailedVersionNoClient == null;

        /// <summary>
        /// Preconditions: rp1210Version must not be null, since ToLower is called on it first.
        /// dllPath must name a library that NativeLibrary.TryLoad can open; otherwise
        /// DllNotFoundException is thrown and no delegate is bound.
        /// </summary>
        public Rp1210DynamicLoader(string dllPath, string rp1210Version)
        {
            this.dllPath = dllPath;
            // Stored lowercased so the IsRP1210C and IsRP1210D checks accept "C" as well as "c".
            // It must be assigned before the GetLastErrorMsg lookup further down reads IsRP1210C.
            this.Rp1210Version = rp1210Version.ToLower();

            // The bare file name, for example "v3puwa32" from a path ending in v3puwa32.dll,
            // serves both as the logger name and as the key for the special case below.
            string dllName = System.IO.Path.GetFileNameWithoutExtension(this.dllPath);
            // On failure dllHandle is left zero, so the finalizer's Dispose(false) on this partly
            // built object frees nothing.
            if (!NativeLibrary.TryLoad(this.dllPath, out dllHandle))
                throw new System.DllNotFoundException($"Could not load Dll {this.dllPath}.");

            log = new DoubleLog($"Rp1210DynamicLoader[{dllName}]");

            // Map all functions
            clientConnect = NativeLibraryFunctions.GetDelegate<ClientConnectDelegate>(dllHandle, RP1210_ClientConnect);
            // Each GetDelegate call yields null when the export is absent. Nothing is checked
            // here; instead, the wrapper for that function throws DynamicDllFunctionNotLoaded when
            // it is first called.
            clientDisconnect = NativeLibraryFunctions.GetDelegate<ClientDisconnectDelegate>(dllHandle, RP1210_ClientDisconnect);
            sendMessage = NativeLibraryFunctions.GetDelegate<SendMessageDelegate>(dllHandle, RP1210_SendMessage);
            readMessage = NativeLibraryFunctions.GetDelegate<ReadMessageDelegate>(dllHandle, RP1210_ReadMessage);
            sendCommand = NativeLibraryFunctions.GetDelegate<SendCommandDelegate>(dllHandle, RP1210_SendCommand);
            readVersion = NativeLibraryFunctions.GetDelegate<ReadVersionDelegate>(dllHandle, RP1210_ReadVersion);

            // We need to special case the PassThru DLL used in RP1210B as this function is actually the RP1210A version
            if (dllName.ToLower() == "v3puwa32" && rp1210Version.ToLower() == "b")
            {
                // Binds the export with the three-buffer signature that has no client ID. Because
                // readDetailedVersion then stays null, ReadDetailedVersion takes the no-client
                // path for this DLL.
                readDetailedVersionNoClient = NativeLibraryFunctions.GetDelegate<ReadDetailedVersionNoClientDelegate>(dllHandle, RP1210_ReadDetailedVersion);
            }
            else
            {
                // Normal RP1210B functionality
                readDetailedVersion = NativeLibraryFunctions.GetDelegate<ReadDetailedVersionBDelegate>(dllHandle, RP1210_ReadDetailedVersion);
            }

            getErrorMsg = NativeLibraryFunctions.GetDelegate<GetErrorMsgDelegate>(dllHandle, RP1210_GetErrorMsg);

            // Only looked up when the version is "c" or "d". For any other version getLastErrorMsg
            // stays null and GetLastErrorMsg always throws.
            if (IsRP1210C)
                getLastErrorMsg = NativeLibraryFunctions.GetDelegate<GetLastErrorMsgDelegate>(dllHandle, RP1210_GetLastErrorMsg);

            getHardwareStatus = NativeLibraryFunctions.GetDelegate<GetHardwareStatusDelegate>(dllHandle, RP1210_GetHardwareStatus);
        }


        // ##########################################################################################
        //                              RP1210 UnManaged Delegate 
        // ##########################################################################################

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short ClientConnectDelegate(int Client, short DeviceID, [MarshalAs(UnmanagedType.LPStr)] String Protocol, int TxBufferSize, int RcvBufferSize, short IsAppPacketizingIncomingMsgs);

        /// <summary>
        /// All delegates use stdcall with ANSI strings, so the managed signatures must match the
        /// exported C functions argument for argument.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short ClientDisconnectDelegate(short ClientID);

        /// <summary>
        /// The DLL writes the error text into Description, which is marshaled as a char buffer
        /// sized from the StringBuilder's Capacity. The caller must give it enough capacity before
        /// the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short GetErrorMsgDelegate(short ErrorCode, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Description);

        /// <summary>
        /// byte[] arguments are passed as pointers to the array data, so bytes the DLL writes into
        /// ClientInfo are visible to the caller. InfoSize tells it how many bytes it may fill.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short GetHardwareStatusDelegate(short ClientID, byte[] ClientInfo, short InfoSize,
            short BlockOnRequest);

        /// <summary>
        /// subErrorCode is passed by reference so the DLL can write a secondary code back.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short GetLastErrorMsgDelegate(short ErrorCode, ref int subErrorCode, [MarshalAs(UnmanagedType.LPStr)] StringBuilder Description, short clientId);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short ReadDetailedVersionBDelegate(short ClientID, [MarshalAs(UnmanagedType.LPStr)] StringBuilder APIVersionInfo, [MarshalAs(UnmanagedType.LPStr)] StringBuilder DLLVersionInfo, [MarshalAs(UnmanagedType.LPStr)] StringBuilder FWVersionInfo);

        /// <summary>
        /// Used only for the special-cased DLL under version "b", whose export takes the three
        /// version buffers without a ClientID.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short ReadDetailedVersionNoClientDelegate([MarshalAs(UnmanagedType.LPStr)] StringBuilder APIVersionInfo, [MarshalAs(UnmanagedType.LPStr)] StringBuilder DLLVersionInfo, [MarshalAs(UnmanagedType.LPStr)] StringBuilder FWVersionInfo);

        /// <summary>
        /// The DLL copies a received message into APIMessage, which needs at least BufferSize
        /// bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short ReadMessageDelegate(short ClientID, byte[] APIMessage, short BufferSize, short BlockOnRead);

        /// <summary>
        /// The only delegate returning void, so ReadVersion has no status code to pass back.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate void ReadVersionDelegate([MarshalAs(UnmanagedType.LPStr)] StringBuilder DLLMajorVersion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder DLLMinorVersion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder APIMajorVersion, [MarshalAs(UnmanagedType.LPStr)] StringBuilder APIMinorVersion);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short SendCommandDelegate(short CommandNumber, short ClientId, byte[] ClientCommand, short MessageSize);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private delegate short SendMessageDelegate(short ClientID, byte[] ClientMessage, short MessageSize, short NotifyStatusOnTx, short BlockOnSend);

        /// <summary>
        /// inputPort never reaches the DLL; only the first six arguments go to the native
        /// ClientConnect, and its return value is passed back unchanged.
        /// </summary>
        public short ClientConnect(int client, short deviceID, string protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs, int inputPort = 27015)
        {
            // Every wrapper begins with this null check because the constructor stores null for
            // any export the DLL does not provide.
            if (clientConnect == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_ClientConnect, dllPath);

            log.Private.Trace("ClientConnect deviceId= {0}, protocol = {1} , tx/rxBuffer = {2}/{3}", deviceID, protocol, txBufferSize, rcvBufferSize);
            short res = clientConnect(client, deviceID, protocol, txBufferSize, rcvBufferSize, isAppPacketizingIncomingMsgs);
            log.Private.Trace("ClientConnect Ret = {0}", res);
            return res;
        }

        public short ClientDisconnect(short clientID)
        {
            if (clientDisconnect == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_ClientDisconnect, dllPath);

            log.Private.Trace("ClientDisconnect ClientId= {0}", clientID);
            short res = clientDisconnect(clientID);
            log.Private.Trace("ClientDisconnect ret= {0}", res);
            return res;
        }

        public short SendMessage(short clientID, byte[] clientMessage, short messageSize, short notifyStatusOnTx, short blockOnSend)
        {
            if (sendMessage == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_SendMessage, dllPath);

            // Logs at most the first 20 bytes. With messageSize 8 all 8 bytes are shown; with
            // messageSize 100 only 20 are.
            log.Private.Trace("SendMessage({0}) Blocking = {1}, size= {2}, message: {3}", clientID, blockOnSend,
                messageSize, new FormattedArray<byte>(clientMessage, Math.Min((short)20, messageSize)));
            short ret = sendMessage(clientID, clientMessage, messageSize, notifyStatusOnTx, blockOnSend);
            log.Private.Trace("SendMessage({0}) ret={1}", clientID, ret);
            return ret;
        }

        /// <summary>
        /// Always throws NotSupportedException. The Obsolete attribute makes callers get a
        /// compile-time warning.
        /// </summary>
        [Obsolete("Not Supported,required implementation due to interface")]
        public short SendMessageDoIP(short clientID, byte[] clientMessage)
        {
            throw new NotSupportedException("Not Supported,required implementation due to interface");
        }

        public short ReadMessage(short clientID, byte[] apiMessage, short bufferSize, short blockOnRead)
        {
            if (readMessage == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_ReadMessage, dllPath);

            log.Private.Trace("ReadMessge({0}) Blocking = {1} BufferSize = {2}", clientID, blockOnRead, bufferSize);
            short ret = readMessage(clientID, apiMessage, bufferSize, blockOnRead);
            // A positive return is used as the number of bytes read, so the trace shows min(20,
            // ret) bytes of apiMessage. A return of zero or less logs an empty message.
            log.Private.Trace("ReadMessage({0}) Ret = {1} Message = {2}", clientID, ret,
                ret > 0 ? new FormattedArray<byte>(apiMessage, Math.Min((short)20, ret)).ToString() : "");
            return ret;
        }

        public short SendCommand(short commandNumber, short clientId, byte[] clientCommand, short messageSize)
        {
            if (sendCommand == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_SendCommand, dllPath);

            // The placeholders are out of order on purpose: {1} is clientId and {0} is the command
            // number.
            log.Private.Trace("SendCommand({1}) CommandNumber={0}, ClientCommand={2}", commandNumber,
                clientId,
                FormattedArray<byte>.Format(clientCommand));
            short ret = sendCommand(commandNumber, clientId, clientCommand,
                messageSize);
            log.Private.Trace("SendCommand({1}) Ret = {0}", ret, clientId);
            return ret;
        }

        /// <summary>
        /// Unlike the other wrappers this call is not traced. The DLL fills the four
        /// StringBuilders, which need capacity for the version strings.
        /// </summary>
        public void ReadVersion(StringBuilder dllMajorVersion, StringBuilder dllMinorVersion, StringBuilder apiMajorVersion, StringBuilder apiMinorVersion)
        {
            if (readVersion == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_ReadVersion, dllPath);

            readVersion(dllMajorVersion, dllMinorVersion, apiMajorVersion, apiMinorVersion);
        }

        /// <summary>
        /// The constructor assigns only one of the two bindings, so at most one is non-null and the
        /// check order only picks which call and log format is used. If the export was missing
        /// under either signature, the method throws at the end.
        /// </summary>
        public short ReadDetailedVersion(short clientID, StringBuilder apiVersionInfo, StringBuilder dllVersionInfo, StringBuilder fwVersionInfo)
        {
            if (readDetailedVersionNoClient != null)
            {
                log.Private.Trace("ReadDetailedVersion({0})", clientID);

                // clientID is not passed to this binding; it appears only in the trace.
                short ret = readDetailedVersionNoClient(apiVersionInfo, dllVersionInfo, fwVersionInfo);

                log.Private.Trace("ReadDetailedVersion({0}) apiVer= {1}, dllVer = {2}, fwVer = {3}",
                    clientID, apiVersionInfo, dllVersionInfo, fwVersionInfo);

                return ret;
            }
            else if (readDetailedVersion != null)
            {
                log.Private.Trace("ReadDetailedVersion({0})", clientID);

                short ret = readDetailedVersion(clientID, apiVersionInfo, dllVersionInfo, fwVersionInfo);

                log.Private.Trace("ReadDetailedVersion({0}) Ret={4} ,apiVer= {1}, dllVer = {2}, fwVer = {3}",
                    clientID, apiVersionInfo, dllVersionInfo, fwVersionInfo, ret);
                return ret;

            }

            throw new DynamicDllFunctionNotLoaded(RP1210_ReadDetailedVersion, dllPath);
        }

        public short GetErrorMsg(short errorCode, StringBuilder description)
        {
            if (getErrorMsg == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_GetErrorMsg, dllPath);

            log.Private.Trace("GetErrorMsg errorCode = {0}", errorCode);
            short res = getErrorMsg(errorCode, description);
            log.Private.Trace("GetErrorMsg Ret = {0}, Desc = {1}", res, description);
            return res;
        }

        /// <summary>
        /// The sub-error is not traced, and a missing export throws before the native call.
        /// </summary>
        public short GetLastErrorMsg(short errorCode, out int subErrorCode, StringBuilder description, short clientId)
        {
            if (getLastErrorMsg == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_GetLastErrorMsg, dllPath);

            // The native call takes the sub-error by reference, so a local is passed and then
            // copied to the out parameter. It starts at 0 in case the DLL leaves it untouched.
            int intSubErrorCode = 0;
            short ret = getLastErrorMsg(errorCode, ref intSubErrorCode, description, clientId);
            subErrorCode = intSubErrorCode;
            return ret;
        }

        public short GetHardwareStatus(short clientID, byte[] clientInfo, short infoSize, short blockOnRequest)
        {
            if (getHardwareStatus == null)
                throw new DynamicDllFunctionNotLoaded(RP1210_GetHardwareStatus, dllPath);

            log.Private.Trace("GetHardwareStatus({0})", clientID);
            short ret = getHardwareStatus(clientID, clientInfo, infoSize, blockOnRequest);

            // clientInfo is logged after the call, so the trace shows the bytes the DLL wrote.
            log.Private.Trace("GetHardwareStatus({0}) Ret = {1} clientIfno = {2}", clientID, ret, new FormattedArray<byte>(clientInfo));
            return ret;
        }

        /// <summary>
        /// Holds the lowercased version passed to the constructor; for example, "B" is stored as
        /// "b".
        /// </summary>
        public string Rp1210Version { get; } = string.Empty;

        /// <summary>
        /// Get override for GetHardwareStatus ClientInfo array length if dll not following RP1210B 
        /// </summary>
        /// <returns>The Length or null if dll is not overriding default</returns>
        public int? GetHardwareStatusLengthOverride()
        {
            return null; // Nothing to do by default
        }
        /// <summary>
        /// Returns 0 without calling into the loaded library.
        /// </summary>
        public short Ioctl(short clientId, int ioctlId, nint input, nint output)
        {
            output = 0;
            return 0;
        }

        /// <summary>
        /// Version "d" also counts as C, so GetLastErrorMsg is bound for both. Any other value,
        /// such as "b", gives false.
        /// </summary>
        public bool IsRP1210C => Rp1210Version == "c" || IsRP1210D;
        public bool IsRP1210D => Rp1210Version == "d";

        #region IDisposable Support

        /// <summary>Finalizer for Rp1210DynamicLoader.
        /// Uses the standard IDisposable pattern.
        /// </summary>
        ~Rp1210DynamicLoader()
        {
            // Because we do not know if the instance is actually being garbage collected or
            // if the finalizer is called directly, we can not assume that everything is
            // still alive. Therefore we do pass false to the dispose.
            Dispose(false);
        }

        /// <summary>Dispose method.<para />
        /// If disposing equals true, the method has been called directly or indirectly by a
        /// user's code. Managed and unmanaged resources can be disposed.<para />
        /// If disposing equals false, the method has been called by the runtime from inside
        /// the finalizer and you should not reference other objects. Only unmanaged
        /// resources can be disposed. </summary>
        /// <param name="disposing">True if disposed method has been called directly or
        /// indirectly by a user's code.</param>
        /// <remarks>
        /// To learn how to ensure that the Dispose method of a base class runs when a
        /// derived class goes out of scope; see de Dispose pattern in MSDN help.</remarks>
        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag does not change what is released, since only the native handle is
            // owned. Zeroing it after Free makes a second Dispose, or the finalizer after an
            // explicit Dispose, do nothing.
            if (dllHandle != IntPtr.Zero)
            {
                // never called unless we have resources to release
                NativeLibrary.Free(dllHandle);
                dllHandle = IntPtr.Zero;
                dllPath = string.Empty;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already freed the handle, so the finalizer run is suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

/*
 * Loads an RP1210 vendor driver DLL by path and calls its exported functions through delegates
 * bound to their addresses. The constructor checks the file, loads the library, resolves every
 * export by name and wraps the addresses. ClientConnect, ClientDisconnect and GetHardwareStatus
 * call the driver and turn its short return codes into response objects, each holding either a
 * value or an Error built from the code; the other operations throw NotSupportedException. Dispose
 * or the finalizer unloads the library. After Dispose, each implemented call throws
 * ObjectDisposedException, so an instance must not be used once disposed.
 */
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Models.Rp1210;
using AdapterLocate.Windows.Win32;
using JetBrains.Annotations;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace AdapterLocate.Windows.Services
{
    /// <since>4.6.0.0</since>
    [PublicAPI]
    public class Rp1210Service : IRp1210Service
    {
        /// <summary>
        /// Set by Dispose(), and checked by CheckIfIsDisposed before driver calls and by
        /// Dispose(bool) to skip freeing again.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Module handle returned by LoadLibrary. Every function pointer below points into this
        /// module and is invalid once it is freed.
        /// </summary>
        private nint pDll;

        /// <summary>
        /// Raw export addresses from GetProcAddress, zero when the driver does not export that
        /// name.
        /// </summary>
        private nint pClientConnect;

        private nint pClientDisconnect;

        private nint pSendMessage;

        private nint pReadMessage;

        private nint pSendCommand;

        private nint pReadVersion;

        private nint pReadDetailedVersion;

        private nint pGetHardwareStatus;

        private nint pGetErrorMsg;

        private nint pGetLastErrorMsg;

        /// <summary>
        /// Managed wrappers over the addresses above, null for an optional export that was not
        /// found.
        /// </summary>
        private RP1210ClientConnect dClientConnect;

        private RP1210ClientDisconnect dClientDisconnect;

        private RP1210SendMessage dSendMessage;

        private RP1210ReadMessage dReadMessage;

        private RP1210SendCommand dSendCommand;

        private RP1210ReadVersion dReadVersion;

        private RP1210ReadDetailedVersion dReadDetailedVersion;

        private RP1210GetHardwareStatus dGetHardwareStatus;

        private RP1210GetErrorMsg dGetErrorMsg;

        private RP1210GetLastErrorMsg dGetLastErrorMsg;

        /// <summary>
        /// Export names passed to GetProcAddress, which matches them exactly, including case.
        /// </summary>
        private const string CLIENT_CONNECT = "RP1210_ClientConnect";

        private const string CLIENT_DISCONNECT = "RP1210_ClientDisconnect";

        private const string GET_ERROR_MSG = "RP1210_GetErrorMsg";

        private const string GET_LAST_ERROR_MSG = "RP1210_GetLastErrorMsg";

        private const string GET_HARDWARE_STATUS = "RP1210_GetHardwareStatus";

        private const string READ_DETAILED_VERSION = "RP1210_ReadDetailedVersion";

        private const string READ_MESSAGE = "RP1210_ReadMessage";

        private const string READ_VERSION = "RP1210_ReadVersion";

        private const string SEND_COMMAND = "RP1210_SendCommand";

        private const string SEND_MESSAGE = "RP1210_SendMessage";

        /// <exception cref="ArgumentNullException">
        /// The parameter <paramref name="fileService"/> is null.
        /// <para>-or-</para>
        /// The parameter <paramref name="fileName"/> is null or whitespace.
        /// </exception>
        /// <exception cref="System.IO.FileNotFoundException">
        /// The file was not found to exist.
        /// </exception>
        public Rp1210Service(IFileService fileService, string fileName)
        {
            if(fileService == null)
            {
                throw new ArgumentNullException(nameof(fileService));
            }
            if(string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }
            // Checked before loading, so a missing file gives FileNotFoundException rather than a
            // Win32 load error.
            if(!fileService.FileExists(fileName))
            {
                throw new System.IO.FileNotFoundException("File was NOT found: " + $"'{fileName}'", fileName);
            }

            // LoadLibrary returns zero on failure, which is tested next.
            pDll = Win32Api.LoadLibrary(fileName);

            if(pDll == IntPtr.Zero)
            {
                // Wraps the last Win32 error code, so the caller sees why the load failed.
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            pReadDetailedVersion = Win32Api.GetProcAddress(this.pDll, READ_DETAILED_VERSION);

            // Every export is looked up, including those this class does not call, so each pointer
            // reflects what the driver offers.
            pClientConnect = Win32Api.GetProcAddress(this.pDll, CLIENT_CONNECT);
            pClientDisconnect = Win32Api.GetProcAddress(this.pDll, CLIENT_DISCONNECT);
            pSendMessage = Win32Api.GetProcAddress(this.pDll, SEND_MESSAGE);
            pReadMessage = Win32Api.GetProcAddress(this.pDll, READ_MESSAGE);
            pSendCommand = Win32Api.GetProcAddress(this.pDll, SEND_COMMAND);
            pReadVersion = Win32Api.GetProcAddress(this.pDll, READ_VERSION);
            pReadDetailedVersion = Win32Api.GetProcAddress(this.pDll, READ_DETAILED_VERSION);
            pGetHardwareStatus = Win32Api.GetProcAddress(this.pDll, GET_HARDWARE_STATUS);
            pGetErrorMsg = Win32Api.GetProcAddress(this.pDll, GET_ERROR_MSG);
            pGetLastErrorMsg = Win32Api.GetProcAddress(this.pDll, GET_LAST_ERROR_MSG);

            // GetDelegateForFunctionPointer rejects a zero pointer. The driver must therefore
            // export the functions this class calls; the others are bound only when exported.
            this.dClientConnect = Marshal.GetDelegateForFunctionPointer<RP1210ClientConnect>(pClientConnect);
            this.dClientDisconnect = Marshal.GetDelegateForFunctionPointer<RP1210ClientDisconnect>(pClientDisconnect);
            this.dSendMessage = pSendMessage == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<RP1210SendMessage>(pSendMessage);
            this.dReadMessage = pReadMessage == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<RP1210ReadMessage>(pReadMessage);
            this.dSendCommand = pSendCommand == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<RP1210SendCommand>(pSendCommand);
            this.dReadVersion = pReadVersion == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<RP1210ReadVersion>(pReadVersion);
            this.dReadDetailedVersion = pReadDetailedVersion == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<RP1210ReadDetailedVersion>(pReadDetailedVersion);
            this.dGetHardwareStatus = Marshal.GetDelegateForFunctionPointer<RP1210GetHardwareStatus>(pGetHardwareStatus);
            this.dGetErrorMsg = pGetErrorMsg == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<RP1210GetErrorMsg>(pGetErrorMsg);
            this.dGetLastErrorMsg = pGetLastErrorMsg == IntPtr.Zero ? null : Marshal.GetDelegateForFunctionPointer<RP1210GetLastErrorMsg>(pGetLastErrorMsg);
        }

        /// <summary>
        /// Sends the request's device ID, protocol and buffer sizes, with a zero window handle in
        /// place of a window.
        /// </summary>
        public ClientConnectResponse ClientConnect(ClientConnectRequest request)
        {
            CheckIfIsDisposed();

            // The StringBuilder starts with the protocol text, so the marshaler passes it to the
            // driver as a character buffer.
            var builder = new StringBuilder(request.Protocol);

            var value = dClientConnect
            (
                IntPtr.Zero, 
                request.DeviceId, 
                builder, 
                request.SendBuffer, 
                request.ReceiveBuffer, 
                request.IsAppPacketizingIncomingMsgs
            );

            // Returns from 0 to 127 are a client ID; anything else, negative or above 127, is cast
            // to Rp1210Result and returned as an Error. Example: 5 becomes
            // ClientConnectResponse(5), while 130 becomes an Error.
            if(0 <= value && value <= 127)
            {
                return new ClientConnectResponse(value);
            }

            return new ClientConnectResponse(new Error((Rp1210Result)value));
        }

        public ClientDisconnectResponse ClientDisconnect(ClientDisconnectRequest request)
        {
            CheckIfIsDisposed();

            // The client ID should be one returned by ClientConnect on this same instance, since
            // it is only meaningful to the loaded driver.
            var value = dClientDisconnect(request.ClientId);

            // Zero means success; any other value is cast to Rp1210Result and returned as an
            // Error.
            if(value == 0)
            {
                return new ClientDisconnectResponse();
            }

            return new ClientDisconnectResponse(new Error((Rp1210Result)value));
        }

        public SendMessageResponse SendMessage(SendMessageRequest request)
        {
            throw new NotSupportedException();
        }

        public ReadMessageResponse ReadMessage(ReadMessageRequest request)
        {
            throw new NotSupportedException();
        }

        public SendCommandResponse SendCommand(SendCommandRequest request)
        {
            throw new NotSupportedException();
        }

        public ReadVersionResponse ReadVersion(ReadVersionRequest request)
        {
            throw new NotSupportedException();
        }

        public ReadDetailedVersionResponse ReadDetailedVersion(ReadDetailedVersionRequest request)
        {
            throw new NotSupportedException();
        }

        public GetHardwareStatusResponse GetHardwareStatus(GetHardwareStatusRequest request)
        {
            CheckIfIsDisposed();

            // The driver may write up to this many bytes, and the same size goes to the response
            // along with the buffer.
            short nInfoSize = 64;
            var clientInfo = new Byte[nInfoSize];

            // BlockOnRequest is passed through unchanged, so whether the call waits depends on the
            // caller's value.
            var value = dGetHardwareStatus(request.ClientId, clientInfo, nInfoSize, request.BlockOnRequest);

            if(value == 0)
            {
                return new GetHardwareStatusResponse(clientInfo, nInfoSize);
            }

            return new GetHardwareStatusResponse(new Error((Rp1210Result)value));
        }

        public GetErrorMessageResponse GetErrorMessage(GetErrorMessageRequest request)
        {
            throw new NotSupportedException();
        }

        public GetLastErrorMessageResponse GetLastErrorMessage(GetLastErrorMessageRequest request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Dispose(true) marks the instance disposed and frees the library. SuppressFinalize then
        /// stops the finalizer from freeing it a second time.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only when Dispose was never called, so the library is still freed when the object
        /// is collected.
        /// </summary>
        ~Rp1210Service()
        {
            Dispose(false);
        }

        /// <summary>
        /// The isDisposed guard lets Dispose be called repeatedly. FreeLibrary runs on each path
        /// that gets past the guard.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            if(isDisposed)
            {
                return;
            }

            if(isDisposing)
            {
                isDisposed = true;
            }

            // After this the delegates point into unloaded code, which is why the driver calls
            // check isDisposed first.
            Win32Api.FreeLibrary(pDll);
        }

        /// <summary>
        /// Called at the start of each implemented driver call, before any delegate is invoked.
        /// </summary>
        private void CheckIfIsDisposed()
        {
            if(isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        /// <summary>
        /// Established a daisy-chain between the Vehicle Communication API Application and the message processing DLL indicating the use of available devices.
        /// </summary>
        /// <param name="hwndClient">
        /// Handle to the windows containing the Application.
        /// </param>
        /// <param name="nDeviceID">
        /// The physical device to connect to.
        /// </param>
        /// <param name="fpchProtocol">
        /// Specifies which communications stack should be attached to the DLL.
        /// </param>
        /// <param name="lSendBuffer">
        /// Defines a limit on the maximum number of bytes the send buffer will occupy within the communication device.
        /// </param>
        /// <param name="lReceiveBuffer">
        /// Defines a limit on how many bytes the receive buffer will occupy within the communication device.
        /// </param>
        /// <param name="nIsAppPacketizingIncomingMsgs">
        /// Application packetization of incoming messages can also be specified like:
        /// <para>0 indicates that the DLL will packetize incoming messages before sending back to application.</para>
        /// <para>1 indicates that the Vehicle Communication API Application packetizes the incoming messages.</para>
        /// </param>
        /// <returns>A <see cref="short"/> value that contains values between 0-127 represent the client ID.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210ClientConnect(nint hwndClient, short nDeviceId, StringBuilder fpchProtocol, int lSendBuffer, int lReceiveBuffer, short nIsAppPacketizingIncomingMsgs);

        /// <summary>
        /// Breaks down the daisy-chain established by the <see cref="RP1210ClientConnect"/>(<see cref="Rp1210Service.CLIENT_CONNECT"/>) function.
        /// </summary>
        /// <remarks>
        /// <seealso href="http://www.isobus.net/isobus/enumeration/4/210/">ISOBUS - Return Values</seealso>
        /// </remarks>
        /// <param name="nClientID">
        /// The client ID.
        /// </param>
        /// <returns>A <see cref="short"/> value that indicates the return value.</returns>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210ClientDisconnect(short nClientID);

        /// <summary>
        /// These signatures must match the driver exports in parameter types and order, since the
        /// marshaler builds the native call from them. Winapi selects the platform's default
        /// calling convention, which is stdcall on 32-bit Windows.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210GetErrorMsg(short err_code, StringBuilder fpchMessage);

        /// <summary>
        /// Used by GetHardwareStatus. Byte is blittable, so the array is pinned and passed
        /// directly, and bytes the driver writes appear in it; nInfoSize tells the driver its
        /// length.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210GetHardwareStatus(short nClientID, byte[] fpchClientInfo, short nInfoSize, short nBlockOnRequest);

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210GetLastErrorMsg(short err_code, int[] subErrorCode, StringBuilder fpchMessage, short nClientID);

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210ReadDetailedVersion(short nClientID, StringBuilder fpchAPIVersionInfo, StringBuilder fpchDLLVersionInfo, StringBuilder fpchFWVersionInfo);

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210ReadMessage(short nClientID, byte[] fpchAPIMessage, short nBufferSize, short nBlockOnSend);

        /// <summary>
        /// StringBuilder parameters give the driver writable character buffers, and their capacity
        /// limits how much it may write.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210ReadVersion(StringBuilder fpchDLLMajorVersion, StringBuilder fpchDLLMinorVersion, StringBuilder fpchAPIMajorVersion, StringBuilder fpchAPIMinorVersion);

        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210SendCommand(short nCommandNumber, short nClientID, byte[] fpchClientCommand, short nMessageSize);

        /// <summary>
        /// nMessageSize is a short, so a single message length passed here can be at most 32767.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi)]
        private delegate short RP1210SendMessage(short nClientID, byte[] fpchClientMessage, short nMessageSize, short nNotifyStatusOnTx, short nBlockOnSend);
    }
}

/*
 * Implements the RP1210 client calls over TCP by giving each client ID a handler that exchanges
 * request and reply messages with an adapter. A TLS stream is first opened and authorized through
 * one of the two StreamConnectAsync overloads. One overload sends a bearer token in an HTTP
 * request; the other relays an init challenge through a request service. ClientConnect then reuses
 * that stream when the connection string has UseSSL=true, and otherwise opens its own plain
 * connection. Client IDs come from a static pool, and the handler map is read and changed only
 * under syncObject. While secureStream is set, StreamConnectAsync returns
 * ERR_CLIENT_ALREADY_CONNECTED until StreamDisconnect clears it.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net;
    using System.Net.Security;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    using Torronix.ApciPlus;
    using Torronix.ApciPlus.GenericRp1210;
    using Torronix.ApciPlus.Logging;
    using Torronix.ApciPlus.Tpf;
    using Torronix.ApciPlus.Utilities;
    using Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions;

    using ConnectException = Torronix.ApciPlus.Error.ConnectException;
    using ErrorCodes = Torronix.ApciPlus.Error.ErrorCodes;

    /// <summary>
    /// The RP1210 v3.9 API for TCP/IP
    /// </summary>
    public class Rp1210OnTcpIp : IRp1210DynamicLoader, IDisposable
    {
        /// <summary>
        /// Opens both the shared TLS stream and the plain per-client connections; the public
        /// constructor supplies the singleton instance.
        /// </summary>
        private readonly IAdapterTcpConnection adapterTcpConnection;

        /// <summary>
        /// Static, so every instance in the process draws client IDs from this one pool;
        /// ClientConnect treats an ID of 128 or more as no ID available.
        /// </summary>
        private static readonly ClientIdIsCollection clientIds = new ClientIdIsCollection(127);
        private readonly IClientHandlerFactory clientHandlerFactory;

        /// <summary>
        /// The TLS stream shared by all UseSSL clients; null means none is open, and while it is
        /// set no further StreamConnectAsync call connects.
        /// </summary>
        private IStreamConnection? secureStream;

        /// <summary>
        /// Sent in the init request header and required back in the dongle's reply; a different
        /// version disconnects and throws.
        /// </summary>
        private const byte SupportedDongleProtocolVersion = 4;

        private static readonly Regex IpRegex = new Regex(
            @"(?:TCPIPAddress|IPv4Addr|IPv6Addr)=(.*)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled,
            TimeSpan.FromMilliseconds(100));

        /// <summary>
        /// The captured value is later passed to bool.Parse, so anything other than true or false
        /// (any case) makes ClientConnect throw FormatException.
        /// </summary>
        private static readonly Regex SslRegex = new Regex(
            @"(?:UseSSL)=(.*)",
            RegexOptions.IgnoreCase | RegexOptions.Compiled,
            TimeSpan.FromMilliseconds(100));

        private readonly BothLogs logBoth;

        /// <summary>
        /// Maps client ID to its handler; AddHandler, RemoveHandler and GetHandler are the only
        /// accessors and all hold syncObject.
        /// </summary>
        private Dictionary<int, IClientHandler> handlers = new Dictionary<int, IClientHandler>();

        private DoubleLog log = new DoubleLog(typeof(Rp1210OnTcpIp));

        private readonly System.Threading.Lock syncObject = new System.Threading.Lock();

        /// <summary>
        /// Initializes a new instance of the <see cref="Rp1210OnTcpIp"/> class.
        /// </summary>
	    internal Rp1210OnTcpIp(IAdapterTcpConnection adapterTcpConnection, IClientHandlerFactory clientHandlerFactory)
        {
            // Wraps log so an exception can be logged and thrown in one expression, as in throw
            // this.logBoth.Error(...).
            this.logBoth = new BothLogs(this.log);
            ArgumentNullException.ThrowIfNull(adapterTcpConnection, nameof(adapterTcpConnection));
            ArgumentNullException.ThrowIfNull(clientHandlerFactory, nameof(clientHandlerFactory));
            this.adapterTcpConnection = adapterTcpConnection;
            this.clientHandlerFactory = clientHandlerFactory;
        }
        
        public Rp1210OnTcpIp() : this(AdapterTcpConnection.Instance, ClientHandlerFactory.Instance)
        {
        }

        public void Dispose()
        {
            // Currently nothing to dispose
        }
        
        public bool IsRp1210A => false;

        public string Rp1210Version => "C";

        public bool IsRP1210C => true;

        /// <summary>
        /// Returns the 64-length hardware status constant instead of null, so callers use that
        /// length for hardware status buffers.
        /// </summary>
        public int? GetHardwareStatusLengthOverride() => RP1210Consts.HARDWARE_STATUS_64_LEN;

        /// <summary>
        /// Only drops the stream; handlers and client IDs created on it stay registered until
        /// ClientDisconnect.
        /// </summary>
        public void StreamDisconnect()
        {
            this.secureStream?.Disconnect();
            this.secureStream = null;
        }
        
        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        public async Task<short> StreamConnectAsync(AuthService.Token.ITokenAuthService tokenAuthService, IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                throw new ConnectException("TCPIPAddress not defined.");
            }

            if (this.secureStream != null)
            {
        		// secureStream will be set to null in the case of a failure
                return (short)ErrorCodes.ERR_CLIENT_ALREADY_CONNECTED;
            }
            
            // The auth service supplies the callback that judges the server certificate during the
            // TLS handshake that Connect performs.
            RemoteCertificateValidationCallback certificateValidationCallback = tokenAuthService.GetCertificateValidationCallback();
            // The secure stream always uses port 15027; passing true asks Connect for a TLS
            // connection, the same flag ClientConnect sets from UseSSL.
            this.secureStream = this.adapterTcpConnection.Connect(new Endpoint { Ip = ipAddress.ToString(), Port = 15027 }, true, certificateValidationCallback);

            // The token is fetched after the TLS connect. If it is empty, the stream stays
            // assigned and the method returns ERR_CONNECT_NOT_ALLOWED.
            string token = await tokenAuthService.GetAuthTokenAsync();

            // Check IF we got a token from the acquire token silent request above.
            // Then try to send the token to the server.
            if (!string.IsNullOrWhiteSpace(token))
            {
                try
                {
                    // On success the stream switches to Authorized and starts its read loop. A
                    // false result falls through to ERR_CONNECT_NOT_ALLOWED without disconnecting.
                    bool authResult = await this.secureStream.SendAuthRequestAsync(token, ipAddress, tokenAuthService.HttpMessageBuilder);
                    if (authResult)
                    {
                        return (int)ErrorCodes.NO_ERROR;
                    }
                }
                catch (Exception e)
                {
                    // Only the exception message is logged; the stream is disconnected and cleared
                    // so that a later call can connect again.
                    this.log.Private.Error($"Failed to send auth token: {e.Message}");
                    this.secureStream?.Disconnect();
                    this.secureStream = null;
                }
            }

            // Reached for a blank token, a false auth result or an exception while sending the
            // token.
            return (int)ErrorCodes.ERR_CONNECT_NOT_ALLOWED;
        }

        [RequiresDynamicCode("This method uses reflection to access properties dynamically.")]
        [RequiresUnreferencedCode("PublicClientApplicationOptions options are not trim-safe.")]
        public async Task<short> StreamConnectAsync(AuthService.Request.IRequestAuthService requestAuthService, IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                throw new ConnectException("TCPIPAddress not defined.");
            }

            if (this.secureStream != null)
            {
        		// secureStream will be set to null in the case of a failure
                return (short)ErrorCodes.ERR_CLIENT_ALREADY_CONNECTED;
            }
            
            // No validation callback is given here; instead, Security.CheckCertificate later
            // compares the dongle's certificate with the TLS one.
            this.secureStream = this.adapterTcpConnection.Connect(new Endpoint { Ip = ipAddress.ToString(), Port = 15027 }, true, null);
            
            // The init request carries header length 5, type Init, this class's protocol version
            // and the AUTH_MODE_AIC_VPO mode.
            InitAuthSend initAuthSend = new InitAuthSend(new AuthService.Request.AuthInitReqMsg()
                                                             {
                                                                 Header = new AuthService.Request.AuthMsgHeader()
                                                                 {
                                                                     length = 5,
                                                                     type = (byte)AuthService.Request.MessageType.Init,
                                                                     version = SupportedDongleProtocolVersion
                                                                 },
                                                                 Mode = (byte) AuthService.Request.AuthIntReqMode.AUTH_MODE_AIC_VPO,
                                                             });
            // Send inits request
            var initAuthResponseCode = this.secureStream.InitAuthorization(initAuthSend, out var initAuthResponse);
            // Any nonzero code returns without disconnecting, so secureStream stays set and a
            // retry gets ERR_CLIENT_ALREADY_CONNECTED until StreamDisconnect is called.
            if (initAuthResponseCode != (byte)ErrorCodes.NO_ERROR)
            {
                // InitAuthorization returns 1 when sending fails or no reply is parsed within its
                // 10 second wait.
                return initAuthResponseCode;
            }
            
    		// A reply with a different protocol version closes the stream before throwing, so a
    		// new StreamConnectAsync can follow.
    		if (initAuthResponse.header.version != SupportedDongleProtocolVersion)
            {
                this.StreamDisconnect();
                throw this.logBoth.Error(new Vocom2V3Exception($"VocomII V3 Dongle used protocol version {initAuthResponse.header.version} when expected protocol version was {SupportedDongleProtocolVersion}."));
            }
            
            // Make sure server and dongle certificates match.
            if (!Security.CheckCertificate(initAuthResponse))
            {
                this.StreamDisconnect();
                throw this.logBoth.Error(new Vocom2V3Exception("VocomII V3 Dongle was expected to use the same certificate for authentication as for TLS but different certificates were used."));
            }
            
            // The dongle's reply is serialized and handed to the request service, and the
            // service's string answer is decoded from base64 into the auth response.
            AuthService.Request.AuthRespMsg response = AuthRequestReturn.FromBase64(requestAuthService.Request(AuthRequestReturn.ToArray(initAuthResponse)));
            
            // A nonzero status from the service is returned unchanged and leaves secureStream set.
            if (response.status != (byte)ErrorCodes.NO_ERROR)
            {
                return response.status;
            }
            // Status is already zero here, so SendAuthResponse sends the token and switches the
            // stream to Authorized, after which its reads are parsed as RP1210 messages.
            initAuthResponseCode = this.secureStream.SendAuthResponse(new AuthTokenSend(response));
            if (initAuthResponseCode != (byte)ErrorCodes.NO_ERROR)
            {
                return initAuthResponseCode;
            }
            
            return (byte)ErrorCodes.NO_ERROR;
        }
        public short ClientConnect(int client, short deviceID, string protocol, int txBufferSize, int rcvBufferSize, short isAppPacketizingIncomingMsgs, int inputPort = 27015)
        {
            var parameters = protocol.Split(',').ToList();
            // The first entry with a non-blank captured value wins, and later address entries are
            // ignored.
            string? ip = parameters.Select(item => IpRegex.Match(item)?.Groups[1]?.Value).Where(i => !string.IsNullOrWhiteSpace(i)).FirstOrDefault();
            if (ip == null)
            {
                throw new ConnectException("TCPIPAddress not defined in connection string.");
            }
            
            // With no UseSSL entry FirstOrDefault gives false, so plain TCP is the default.
            bool useSsl = parameters.Select(item => SslRegex.Match(item)?.Groups[1]?.Value).Where(i => !string.IsNullOrWhiteSpace(i)).Select(i => bool.Parse(i!)).FirstOrDefault();
            IStreamConnection? streamConnection;
            if (!useSsl)
            {
                // Each non-SSL client gets its own connection to inputPort, 27015 unless the
                // caller gives another.
                streamConnection = this.adapterTcpConnection.Connect(new Endpoint { Ip = ip, Port = inputPort }, false, null);
            }
            else
            {
                // SSL clients share the stream that StreamConnectAsync authorized; without it the
                // call is refused.
                streamConnection = this.secureStream;
                if (streamConnection == null)
                {
                    return (short)ErrorCodes.ERR_CONNECT_NOT_ALLOWED;
                }
            }
            
            string[] ignoreList = ["TCPIPAddress", "IPv4Addr", "IPv6Addr", "UseSSL"];
            // The adapter config is the remaining entries rejoined with commas, dropping blanks
            // and any entry that contains a key name anywhere in it, in any case.
            string config = string.Join(',',parameters.Where(item => !ignoreList.Any(i => item.Contains(i,StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrWhiteSpace(item)));
            
            int clientId = clientIds.GetNextClientId();
            if (clientId < 128) // not last id.
            {
                // The handler is registered before the connect exchange; both failure paths below
                // close it, remove it and return the ID to the pool.
                IClientHandler handler = this.clientHandlerFactory.Create(clientId, streamConnection);
                this.AddHandler(clientId, handler);

                var send = new ClientConnectSend(clientId, 0, config);
                
                var status = handler.SendReceive(send, out Rp1210Message msg);
                
                ClientConnectReturn? response = msg as ClientConnectReturn;
                // A transport failure returns the transport status, while a successful exchange
                // with a nonzero adapter ReturnValue returns that value.
                if (status == (int)ErrorCodes.NO_ERROR && response!.ReturnValue != (int)ErrorCodes.NO_ERROR)
                {
                    handler.Close();
                    this.RemoveHandler(clientId);
                    clientIds.FreeClientId(clientId);
                    return (short)response.ReturnValue;
                }

                if (status != (short)ErrorCodes.NO_ERROR)
                {
                    handler.Close();
                    this.RemoveHandler(clientId);
                    clientIds.FreeClientId(clientId);
                    return status;
                }
            }
            
            // On success the allocated client ID itself is the return value.
            return (short)clientId;
        }

        private bool RemoveHandler(int clientId)
        {
            using (this.syncObject.EnterScope())
            {
                return this.handlers.Remove(clientId);
            }
        }

        private void AddHandler(int clientId, IClientHandler handler)
        {
            using (this.syncObject.EnterScope())
            {
                this.handlers.Add(clientId, handler);
            }
        }

        private IClientHandler? GetHandler(short clientId)
        {
            using (this.syncObject.EnterScope())
            {
                if (handlers.TryGetValue(clientId, out IClientHandler? handler))
                {
                    return handler;
                }

                return null;
            }
        }

        public short ClientDisconnect(short clientID)
        {
            var handler = this.GetHandler(clientID);
            if (handler == null)
            {
                return (short)ErrorCodes.ERR_INVALID_CLIENT_ID;
            }
            
            // The disconnect reply and its status are ignored; the handler is closed and the ID
            // freed in every case, so a known ID always yields NO_ERROR.
            var send = new ClientDisconnectSend(clientID);
            handler.SendReceive(send, out Rp1210Message response);
            
            handler.Close();

            this.RemoveHandler(handler.ClientId);
            clientIds.FreeClientId(clientID);
            return (short)ErrorCodes.NO_ERROR;
        }

        public short SendMessage(short clientID, byte[] clientMessage, short messageSize, short notifyStatusOnTx, short blockOnSend)
        {
            // Only the first messageSize bytes are sent; Take stops at the array's end if
            // messageSize is larger.
            var send = new SendMessageSend(clientID, clientMessage.Take(messageSize).ToArray());

            short status = this.PrivateSend(clientID, send);
            var arr = new FormattedArray<byte>("{0:X2}", clientMessage, messageSize);
            this.log.Private.Debug($"SendMessage: {(arr).ToString()}");
            return status;
        }
        
        public short SendMessageDoIP(short clientID, byte[] clientMessage)
        {
            // Unlike SendMessage, the whole array is sent with no size argument.
            var send = new SendMessageSend(clientID, clientMessage);

            short status = this.PrivateSend(clientID, send);
            var arr = new FormattedArray<byte>("{0:X2}", clientMessage);
            this.log.Private.Debug($"SendMessage: {(arr).ToString()}");
            return status;
        }
        
        private short PrivateSend(short clientID, SendMessageSend message)
        {
            var handler = this.GetHandler(clientID);
            if (handler == null)
            {
                return (short)ErrorCodes.ERR_INVALID_CLIENT_ID;
            }
            
            short status = handler.SendReceive(message, out Rp1210Message response);
        
            // When the reply is a SendMessageReturn its adapter ReturnValue is returned even if it
            // is nonzero; otherwise the transport status is.
            SendMessageReturn? returnMessage = response as SendMessageReturn;
            if (returnMessage != null)
            {
                return (short)returnMessage.ReturnValue;
            }

            return status;
        }

        public short ReadMessage(short clientId, byte[] apiMessage, short bufferSize, short blockOnRead)
        {
            var handler = this.GetHandler(clientId);
            if (handler == null)
            {
                // Errors are negated because a positive result means a byte count.
                return -(short)ErrorCodes.ERR_INVALID_CLIENT_ID;
            }
            
            byte[]? message = null;
            
            short bytesRead = 0;
            // Non-blocking reads return at once with whatever GetMessage reports.
            if (blockOnRead == (short)BlockingIoType.NON_BLOCKING_IO)
            {
                // non blocking readmessage.
                bytesRead = handler.GetMessage(out message);
            }
            else
            {
                // The loop retries while WaitForMessage returns 0, so a blocking read ends only on
                // a message or a negative result.
                do
                {
                    // This call will wait inside ClientHandler until something arrives or timeout
                    bytesRead = handler.WaitForMessage(out message);
                }
                while (bytesRead == 0);
            }

            if (bytesRead > 0)
            {
                // The message is discarded when it does not fit, and the negated code is returned
                // in place of a length.
                if (bytesRead > bufferSize)
                {
                    return -(int)ErrorCodes.ERR_MESSAGE_TOO_LONG;
                }
                Array.Copy(message!, apiMessage, bytesRead);
            }
            
            var arr = new FormattedArray<byte>("{0:X2}", apiMessage, bytesRead);
            this.log.Private.Debug($"ReadMessage: {(arr).ToString()}");
            return bytesRead;
        }

        public short SendCommand(short commandNumber, short clientId, byte[] clientCommand, short messageSize)
        {
            var handler = this.GetHandler(clientId);
            if (handler == null)
            {
                return (short)ErrorCodes.ERR_INVALID_CLIENT_ID;
            }
            
            // Command 0xD7 is answered with NO_ERROR locally and is never sent to the adapter.
            if (commandNumber == 0xD7)
            {
                return (int)ErrorCodes.NO_ERROR;
            }
            
            
            var send = new SendCommandSend(clientId, commandNumber, clientCommand);
            var status = handler.SendReceive(send, out Rp1210Message msg);
            // On success the adapter's reply overwrites clientCommand, truncated to the shorter of
            // the two lengths. A transport failure returns its error code.
            if (status == 0)
            {
                SendCommandReturn? cmd = msg as SendCommandReturn;
                int count = Math.Min(cmd!.ClientCommand.Length, clientCommand.Length);
                Array.Copy(cmd.ClientCommand, clientCommand, count);
                return (short)cmd.ReturnValue;
            }

            return status;
        }

        public void ReadVersion(StringBuilder dllMajorVersion, StringBuilder dllMinorVersion, StringBuilder apiMajorVersion, StringBuilder apiMinorVersion)
        {
            // Fixed values reported without contacting any adapter: DLL version 1.59 and API
            // version 4.0.
            dllMajorVersion.Append('1');
            dllMinorVersion.Append("59");
            apiMajorVersion.Append('4');
            apiMinorVersion.Append('0');
        }

        public short ReadDetailedVersion(short clientId, StringBuilder apiVersionInfo, StringBuilder dllVersionInfo, StringBuilder fwVersionInfo)
        {
            var handler = this.GetHandler(clientId);
            if (handler == null)
            {
                return (short)ErrorCodes.ERR_INVALID_CLIENT_ID;
            }
            
            
            // The API and DLL strings are appended before the adapter exchange, so they are filled
            // even when the firmware query fails.
            apiVersionInfo.Append("4.0");

            dllVersionInfo.Append("1.0.0.0");
            
            var send = new ReadDetailedVersionSend(clientId);
            short status = handler.SendReceive(send, out Rp1210Message msg);
            if (status == 0)
            {
                ReadDetailedVersionReturn? cmd = msg as ReadDetailedVersionReturn;
                fwVersionInfo.Append(cmd!.FwVersion);
            }

            return status;
        }
        
        public short GetErrorMsg(short errorCode, StringBuilder description)
        {
            // Appends the enum member name for the code; a code with no member is written as its
            // number.
            description.Append((ErrorCodes)errorCode);
            return (int)ErrorCodes.NO_ERROR;
        }

        public short GetLastErrorMsg(short errorCode, out int subErrorCode, StringBuilder description, short clientId)
        {
            subErrorCode = 0;
            return (short)ErrorCodes.ERR_COMMAND_NOT_SUPPORTED;
        }

        public short GetHardwareStatus(short clientId, byte[] clientInfo, short infoSize, short blockOnRequest)
        {
            var handler = this.GetHandler(clientId);
            if (handler == null)
            {
                return (short)ErrorCodes.ERR_INVALID_CLIENT_ID;
            }
            
            
            var send = new GetHardwareStatusSend(clientId);
            var status = handler.SendReceive(send, out Rp1210Message msg);
            if (status == (int)ErrorCodes.NO_ERROR)
            {
                GetHardwareStatusReturn? response = msg as GetHardwareStatusReturn;
                // A reply larger than infoSize is rejected without copying; otherwise it fills the
                // front of clientInfo.
                if (response!.ClientInfo.Length > infoSize)
                {
                    return (int)ErrorCodes.ERR_MESSAGE_TOO_LONG;
                }
                Array.Copy(response.ClientInfo, clientInfo, response.ClientInfo.Length);
            }

            return status;
        }

        /// <summary>
        /// Not used/supported.
        /// </summary>
        public short Ioctl(short clientId, int ioctlId, IntPtr input, IntPtr output)
        {
            return 0;
        }

     }
}

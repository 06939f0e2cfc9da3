/*
 * Carries RP1210 messages over a plain or TLS stream, with an authorization phase before normal
 * traffic. A chain of BeginRead callbacks reads the stream, and state decides whether incoming
 * bytes are parsed as the init-auth reply (NotAuthorized) or as RP1210 messages (Authorized).
 * InitAuthorization starts reading, sends the init request and waits up to 10 seconds for the read
 * loop to signal the reply; SendAuthResponse then marks the link Authorized. SendAuthRequestAsync
 * instead writes an HTTP request and reads the reply itself before starting the read loop.
 * streamlock guards the stream reference and writeLock serializes writes.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;

    using global::Torronix.ApciPlus.AuthService.Request;
    using global::Torronix.ApciPlus.Logging;
    using global::Torronix.ApciPlus.Utilities;

    internal class StreamConnection : IStreamConnection
    {
        private static readonly DoubleLog Log = new DoubleLog(typeof(StreamConnection));
        /// <summary>
        /// Set to null by Disconnect; readers check it under streamlock.
        /// </summary>
        private Stream stream;
        private readonly bool isSsl;
        /// <summary>
        /// Starts as NotAuthorized; only plain links without HTTP auth become Authorized in the
        /// constructor.
        /// </summary>
        private State state;
        /// <summary>
        /// Once an SSL link is authorized, each outgoing message gets this header: byte 0 copied
        /// from data[5], byte 1 the control flags, bytes 2-5 the payload length most significant
        /// byte first. Each incoming message is expected to carry one too.
        /// </summary>
        private const int ActiaProxyHeaderLength = 6;

        /// <summary>
        /// Guards the stream reference against Disconnect; writes are serialized separately by
        /// writeLock.
        /// </summary>
        private readonly SemaphoreSlim streamlock = new SemaphoreSlim(1,1);
        /// <summary>
        /// Set by handleInitAuthResponse once the init reply is parsed, and waited on by
        /// InitAuthorization.
        /// </summary>
        private readonly AutoResetEvent GotInitAuthResponse = new AutoResetEvent(false);
        private AuthReqMsg1? initAuthResponse;

        public event Action? StreamDisconnected;

        private enum State
        {
            NotAuthorized,
            Authorized,
            AuthorizationFailed
        }

        private readonly SemaphoreSlim writeLock = new SemaphoreSlim(1,1);
        
        public StreamConnection(Stream stream, IMessageDispatcher dispatcher, string targetHost, bool requiresHttpAuth = false)
        {
            this.stream = stream;
            Dispatcher = dispatcher;
            Running = true;
            if (stream is SslStream ssl)
            {
                isSsl = true;
                // The TLS 1.2 handshake runs synchronously in the constructor, with no client
                // certificates and no revocation check.
                ssl.AuthenticateAsClient(targetHost, null, SslProtocols.Tls12, false);
            }

            // When HTTP auth is required, reading waits for SendAuthRequestAsync, so the HTTP
            // response can be read directly from the stream first. A TLS link without it stays
            // NotAuthorized and starts reading in InitAuthorization.
            if (!requiresHttpAuth && !isSsl)
            {
                // A plain link without HTTP auth needs no handshake, so it is authorized and reads
                // start at once.
                state = State.Authorized;
                StartRead();
            }
        }

        public bool IsConnected
        {
            get
            {
                this.streamlock.Wait();
                try
                {
                    if (this.stream != null)
                    {
                        // Readability of the stream stands in for connectivity.
                        return this.stream.CanRead;
                    }
                }
                finally
                {
                    this.streamlock.Release();
                }
                
                return false;
                
            }
        }

        public IMessageDispatcher Dispatcher { get; private set; }

        private void StartRead()
        {
            ReceiveState<Stream> receiveState = new ReceiveState<Stream>(stream);
            BeginReceive(receiveState);
        }

        private void BeginReceive(ReceiveState<Stream> receiveState)
        {
            Stream receiver = receiveState.Receiver;
            Buffer buffer = receiveState.GetReceiveBuffer();

            receiver.BeginRead(
                buffer.Array,
                buffer.FreeIndex,
                buffer.FreeLength,
                ReceiveCallback,
                receiveState);
        }

        protected void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                Log.Private.Debug("Enter ReceiveCallback");
                try
                {
                    int received = 0;

                    ReceiveState<Stream> receiveState = (ReceiveState<Stream>)ar.AsyncState!;
                    // EndRead runs under streamlock so Disconnect cannot close and null the stream
                    // between the check and the call.
                    this.streamlock.Wait();
                    try
                    {
                        var conn = stream;
                        if (conn == null)
                        {
                            return;
                        }

                        received = conn.EndRead(ar);
                    }
                    finally
                    {
                        this.streamlock.Release();
                    }

                    if (received > 0)
                    {
                        receiveState.AccountForReadBytes(received);
                        Log.Private.Debug($"Receive: {receiveState.Buffer}");
                        try
                        {
                            // Any state other than NotAuthorized or Authorized throws, and the
                            // catch below clears the buffer.
                            switch (state)
                            {
                                case State.NotAuthorized:
                                    this.handleInitAuthResponse(receiveState);
                                    break;
                                case State.Authorized:
                                    this.DispatchMessage(receiveState);
                                    break;
                                case State.AuthorizationFailed:
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                        catch (Exception e)
                        {
                            receiveState.ClearBuffer();
                            Log.Private.Debug($"Error: Buffer Cleared due to:{e}");
                        }
                        // The next read is issued even after a parse error, so the loop continues
                        // on the cleared buffer.
                        this.BeginReceive(receiveState);
                    }
                    else
                    {
                        // Zero bytes means the remote end closed the stream.
                        Log.Private.Debug("Socket Closed at other end.");
                        this.Disconnect();
                    }
                }
                catch (ObjectDisposedException e)
                {
                    Log.Private.Error(e);
                }
                catch (Exception e)
                {
                    Log.Private.Error(e);
                    this.Disconnect();
                }
            }
            finally
            {
                Log.Private.Debug("Leave ReceiveCallback");
            }

        }

        private void DispatchMessage(ReceiveState<Stream> receiveState)
        {
            Buffer buffer = receiveState.Buffer;
            int startIndex = buffer.DataIndex;
            int validDataLimit = buffer.FreeIndex;
            // Every message in a read carries its own proxy header. For example,
            // a 6-byte header followed by a 20-byte message accounts for 26 processed bytes.
            int headerLength = isSsl ? ActiaProxyHeaderLength : 0;
            // On SSL links the first message begins after the header, and unread counts only the
            // bytes past it.
            var msgStartIndex = startIndex + headerLength;
            var unread = validDataLimit - msgStartIndex;
            while(msgStartIndex < validDataLimit)
            {
                Rp1210Message? msg = Rp1210Message.CreateMessageFromVocom2(buffer.Array, msgStartIndex, unread);
                if (null == msg)
                {
                    return;
                }

                if (msg is not UnknownMessage)
                {
                    Dispatcher.PutReceivedMessge(msg);
                }

                // Each step consumes header plus message; for example a 20-byte message after a
                // 6-byte header advances 26 bytes.
                var msgLength = msg.Length + headerLength;
                receiveState.AccountForProcessedBytes(msgLength);
                msgStartIndex += msgLength;
                unread = validDataLimit - msgStartIndex;
            }
        }

        public bool Running { get; set; }

        public void Disconnect()
        {
            this.streamlock.Wait();
            try
            {
                if (this.stream != null)
                {
                    this.stream.Close();
                    this.stream = null;
                }

                if (isSsl)
                {
                    // reset state to wait for TokenResponse if connection was disconnected by remote host.
                    state = State.NotAuthorized;
                }
            }
            finally
            {
                this.streamlock.Release();
            }
            // The event is raised outside the lock and on every call, even when the stream was
            // already null.
            this.StreamDisconnected?.Invoke();
            
        }

        public bool SendData(byte[] data)
        {
            byte[] buffer;
            // Auth messages go out raw; only traffic after authorization is framed. For example,
            // 20 data bytes become a 26-byte buffer whose bytes 2-5 are 00 00 00 14.
            if (isSsl && state == State.Authorized)
            {
                buffer = new byte[data.Length + ActiaProxyHeaderLength];
                Array.Copy(data, 0, buffer, ActiaProxyHeaderLength, data.Length);
                // Framing reads data[5] and data[9], so framed messages must be at least 10 bytes
                // long.
                buffer[0] = data[5]; // c.f. subtype in Actia lib
                buffer[1] = GetControlFlags(data);
                Array.Copy(BitConverterEx.GetBytesMSBFirst((ulong)data.Length, 4),0,buffer,2,4);
            }
            else
            {
                buffer = data;
            }
            
            // The null check runs after framing and reads the stream without streamlock.
            if (stream == null)
            {
                return false;
            }
            this.writeLock.Wait();
            try
            {
                this.stream.Write(buffer, 0, buffer.Length);
            }
            finally
            {
                this.writeLock.Release();
            }

            Log.Private.Debug($"Send   : {FormattedArray<byte>.Format("{0:X2}", " ", buffer, Math.Min(buffer.Length, 20))}");
            return true;
        }

        private byte GetControlFlags(byte[] data)
        {
            // data[9] of 1 gives flag 0x01, 2 gives 0x02, and any other value gives 0x00.
            switch (data[9])
            {
                case 1: // Begin
                    return (byte)0x01;
                case 2: // End
                    return (byte)0x02;
                default:
                    return (byte)0x00;
            }
        }

        public short InitAuthorization(InitAuthSend initAuthMessage, out AuthReqMsg1 retMessage)
        {
            retMessage = null;
            // The TLS stream does not read until told to; the init reply is parsed by the read loop.
            StartRead();
            if (this.SendData(initAuthMessage.GetMessageBytes()))
            {
                // The wait result is ignored; whether a reply was stored decides success.
                this.GotInitAuthResponse.WaitOne(10000);
                if (this.initAuthResponse == null)
                {
                    // We timed out, or the callback failed.
                    return 1;
                }

                retMessage = this.initAuthResponse;
                return (int)global::Torronix.ApciPlus.Error.ErrorCodes.NO_ERROR;
            }
            
            return 1;
        }
        
        private void handleInitAuthResponse(ReceiveState<Stream> receiveState)
        {
            Buffer buffer = receiveState.Buffer;
            int startIndex = buffer.DataIndex;
            int validDataLimit = buffer.FreeIndex;
            int msgStartIndex = startIndex;
            // At most one reply is parsed per callback, and the header's own length field sets how
            // many bytes are consumed.
            if (msgStartIndex < validDataLimit)
            {
                int unread = (validDataLimit - msgStartIndex);

                AuthRequestReturn? msg = AuthRequestReturn.CreateAuthRequestReturn(buffer.Array, msgStartIndex, unread);
                if (null == msg)
                {
                    return;
                }

                var msgLength = msg.AuthReqMsg.header.length;
                receiveState.AccountForProcessedBytes(msgLength);
                this.initAuthResponse = msg.AuthReqMsg;
                this.GotInitAuthResponse.Set();
            }
        }

        /// <summary>
        /// A nonzero status sends nothing and returns 1; otherwise the SendData result is ignored
        /// and the state becomes Authorized.
        /// </summary>
        public short SendAuthResponse(AuthTokenSend authTokenSend)
        {
            // If we have token data, we assume we have access, otherwise no access.
            if (authTokenSend.AuthRespMsg.status == (int)global::Torronix.ApciPlus.Error.ErrorCodes.NO_ERROR)
            {
                byte[] tosend = authTokenSend.GetMessageBytes();
                this.SendData(tosend);
                state = State.Authorized;
                return (int)global::Torronix.ApciPlus.Error.ErrorCodes.NO_ERROR;
            }
            
            return 1;
        }
        
        public async Task<bool> SendAuthRequestAsync(string token, IPAddress ipAddress, Func<string,string, byte[]> httpMessageBuilder, CancellationToken cancellationToken = default)
        {
            // The lock is held only to capture the stream; the HTTP write and read run without it.
            await this.streamlock.WaitAsync(cancellationToken);  // Use WaitAsync
            Stream capturedStream;
            try
            {
                if (stream == null || !stream.CanRead)
                {
                    Log.Private.Error("Stream is null or cannot be read");
                    return false;
                }
                capturedStream = stream;

            }
            finally
            {
                this.streamlock.Release();
            }

            await SendTokenRequestAsync(token, ipAddress, httpMessageBuilder, capturedStream, cancellationToken);

            var status = await ReadTokenRequestResponse(capturedStream, cancellationToken);
    		
            if (status != System.Net.HttpStatusCode.OK)
            {
                Log.Private.Error($"Auth request failed with status {status}");
                return false;
            }
            
            // The read loop starts only after the HTTP response has been read, so those response
            // bytes never reach the RP1210 parser.
            state = State.Authorized;
        
            StartRead();
        
            return true;
        }

        private static async Task<System.Net.HttpStatusCode> ReadTokenRequestResponse(Stream capturedStream, CancellationToken cancellationToken)
        {
            HttpStatusCode status = await HttpStreamReader.ReadHttpResponseAsync(capturedStream, cancellationToken);
            Log.Private.Debug($"Auth response status: {status}");
            return status;
        }

        private async Task SendTokenRequestAsync(string token, IPAddress ipAddress, Func<string, string, byte[]> httpMessageBuilder, Stream capturedStream, CancellationToken cancellationToken)
        {
            var requestBytes = httpMessageBuilder(token, ipAddress.ToString());
            // Takes writeLock so the request cannot interleave with a SendData write.
            await writeLock.WaitAsync(cancellationToken);
            try
            {
                await capturedStream.WriteAsync(requestBytes, cancellationToken);
                await capturedStream.FlushAsync(cancellationToken);
            }
            finally
            {
                writeLock.Release();
            }
        }
    }
}

/*
 * Drives the RP1210-over-TCP client with in-memory fakes standing in for the adapter link and the
 * client factory. ScriptedClient accepts the client connect and answers every other request with a
 * fixed status and a fixed queued message. Version3Dongle answers authorization with protocol
 * version 3 and throws if a client is ever created on it. The tests check what comes back: a send
 * status passed through, negative codes for an over-long read and an unknown client, and a refused
 * dongle blocking later SSL clients.
 */
using System.Net.Security;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Vocom2Rp1210Client;
using Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions;
using Xunit;

namespace Tests.Vocom2Rp1210Client;

public class Rp1210OnTcpIpTests
{
    /// <summary>A dongle whose init reply names protocol version 3; no client may be opened on its link.</summary>
    private sealed class Version3Dongle : IAdapterTcpConnection, IStreamConnection, IClientHandlerFactory
    {
        /// <summary>
        /// Returning itself as the stream means the authorization reply below is what the client
        /// under test reads from the link.
        /// </summary>
        public IStreamConnection Connect(Endpoint endpoint, bool useSSl, RemoteCertificateValidationCallback validationCallback = null!) => this;

        public short InitAuthorization(InitAuthSend initAuthMessage, out AuthReqMsg1 retMessage)
        {
            // Only the header's version is set, and 0 is returned as success, so any refusal can
            // come only from the version.
            retMessage = new AuthReqMsg1 { header = new AuthMsgHeader { version = 3 } };
            return 0;
        }

        /// <summary>
        /// Throwing here makes a test fail if a client is created on a link that was refused.
        /// </summary>
        public IClientHandler Create(int clientId, IStreamConnection connection) => throw new InvalidOperationException("A client was opened on the refused link.");

        public IMessageDispatcher Dispatcher => throw new NotSupportedException();
        public bool IsConnected => true;
        public bool Running { get; set; }
        public event Action StreamDisconnected { add { } remove { } }
        public void Disconnect() { }
        public short SendAuthResponse(AuthTokenSend authTokenSend) => throw new NotSupportedException();
        public bool SendData(byte[] data) => throw new NotSupportedException();
        public Task<bool> SendAuthRequestAsync(string token, IPAddress ipAddress, Func<string, string, byte[]> httpMessageBuilder, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    }

    /// <summary>A plain link whose client accepts the connect, answers every other request with sendStatus and has queued waiting to be read.</summary>
    private sealed class ScriptedClient(short sendStatus, byte[] queued) : IAdapterTcpConnection, IClientHandlerFactory, IClientHandler
    {
        public IStreamConnection Connect(Endpoint endpoint, bool useSSl, RemoteCertificateValidationCallback validationCallback = null!) => new Version3Dongle();
        /// <summary>
        /// Keeping the given id lets the connect reply below carry that same id back.
        /// </summary>
        public IClientHandler Create(int clientId, IStreamConnection connection) { ClientId = clientId; return this; }
        public int ClientId { get; private set; }

        public short SendReceive(Rp1210Message message, out Rp1210Message retMessage)
        {
            // Every reply is a connect return for this client. ClientConnectSend gets status 0 and
            // every other message gets sendStatus.
            retMessage = new ClientConnectReturn(ClientId, 0);
            return message is ClientConnectSend ? (short)0 : sendStatus;
        }

        /// <summary>
        /// The same queued bytes come back on every read, with their length as the result.
        /// </summary>
        public short GetMessage(out byte[] message) { message = queued; return (short)queued.Length; }
        public short WaitForMessage(out byte[] message) => GetMessage(out message);
        public void Close() { }
        public void ReceiveMessage(Rp1210Message message) { }
        public short Send(Rp1210Message message) => 0;
    }

    [Fact]
    public void SendCommandReportsAReplyThatTimedOut()
    {
        var adapter = new ScriptedClient(495, []);
        var rp1210 = new Rp1210OnTcpIp(adapter, adapter);
        // The connect gets the scripted 0 and returns the client id that the send below uses.
        short client = rp1210.ClientConnect(1, 0, "TCPIPAddress=192.168.1.10", 0, 0, 0);

        // The scripted status comes back from SendCommand unchanged.
        Assert.Equal(495, rp1210.SendCommand(3, client, [1], 1));
    }

    [Fact]
    public void ReadMessageLongerThanTheBufferIsANegativeError()
    {
        var adapter = new ScriptedClient(0, [1, 2, 3, 4, 5]);
        var rp1210 = new Rp1210OnTcpIp(adapter, adapter);
        short client = rp1210.ClientConnect(1, 0, "TCPIPAddress=192.168.1.10", 0, 0, 0);

        // Five queued bytes do not fit a four-byte buffer, so the test expects the too-long error
        // as a negative number instead of a partial copy.
        Assert.Equal(-(int)ErrorCodes.ERR_MESSAGE_TOO_LONG, rp1210.ReadMessage(client, new byte[4], 4, 0));
    }

    [Fact]
    public void ReadMessageForAClientNotConnectedIsANegativeError()
    {
        var dongle = new Version3Dongle();

        // No ClientConnect was made, so client 1 is unknown.
        Assert.Equal(-(int)ErrorCodes.ERR_INVALID_CLIENT_ID, new Rp1210OnTcpIp(dongle, dongle).ReadMessage(1, new byte[4], 4, 0));
    }

    [Fact]
    public async Task RefusedDongleLeavesNoLinkForSslClients()
    {
        var dongle = new Version3Dongle();
        var rp1210 = new Rp1210OnTcpIp(dongle, dongle);

        // The dongle's version-3 answer is expected to make the stream connect throw
        // Vocom2V3Exception. The auth service is passed as null.
        await Assert.ThrowsAsync<Vocom2V3Exception>(() => rp1210.StreamConnectAsync((IRequestAuthService)null!, new IPAddress("192.168.1.10")));

        // An SSL client to the same address is then refused with ERR_CONNECT_NOT_ALLOWED and never
        // reaches Create, which would throw.
        Assert.Equal((short)ErrorCodes.ERR_CONNECT_NOT_ALLOWED, rp1210.ClientConnect(1, 0, "TCPIPAddress=192.168.1.10,UseSSL=true", 0, 0, 0));
    }
}

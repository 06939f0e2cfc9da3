using System.Collections.Concurrent;
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Vocom2Rp1210Client;
using Xunit;

namespace Tests.Vocom2Rp1210Client;

public class StreamConnectionTests
{
    /// <summary>The adapter's end of the link: reads hand out what it queues, writes are kept.</summary>
    private sealed class AdapterStream(Func<byte[], byte[]?> answer) : Stream
    {
        private readonly BlockingCollection<byte[]> toClient = new();
        public readonly BlockingCollection<byte[]> Written = new();

        public void Send(byte[] data) => toClient.Add(data);

        public override int Read(byte[] buffer, int offset, int count)
        {
            // An empty queue after 5 s gives 0, which the reader sees as end of stream.
            if (!toClient.TryTake(out var data, 5000))
            {
                return 0;
            }

            Array.Copy(data, 0, buffer, offset, data.Length);
            return data.Length;
        }

        /// <summary>
        /// Each write is recorded, and the answer callback may queue a reply as if the adapter had
        /// answered.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            var data = buffer.Skip(offset).Take(count).ToArray();
            Written.Add(data);
            if (answer(data) is { } reply)
            {
                Send(reply);
            }
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }

    /// <summary>
    /// Collects dispatched frames for the test; registration and removal are ignored.
    /// </summary>
    private sealed class Dispatcher : IMessageDispatcher
    {
        public readonly BlockingCollection<Rp1210Message> Received = new();
        public void PutReceivedMessge(Rp1210Message message) => Received.Add(message);
        public void Register(ClientHandler clientHandler) { }
        public void Remove(int clientId) { }
    }

    [Fact]
    public void InitAuthExchangeThenRp1210FramesSplitOverReads()
    {
        // The dongle's init reply: version 4, type 1, length 22, algorithm 1, a 2-byte signature,
        // nonce 0x01020304, a 1-byte certificate, a 1-byte firmware version and no serial number.
        byte[] initReply = [4, 1, 0, 22, 0, 1, 0, 2, 0xAA, 0xBB, 1, 2, 3, 4, 0, 1, 0x30, 0, 1, 0x39, 0, 0];
        // Only the 5-byte init request gets a reply; the later auth response gets none.
        var adapter = new AdapterStream(sent => sent.Length == 5 ? initReply : null);
        var dispatcher = new Dispatcher();
        // requiresHttpAuth makes the connection run the init and auth exchange on the stream
        // before RP1210 traffic.
        var connection = new StreamConnection(adapter, dispatcher, "adapter", requiresHttpAuth: true);

        var init = new InitAuthSend(new AuthInitReqMsg
        {
            Header = new AuthMsgHeader { version = 4, type = 0, length = 5 },
            Mode = 7,
        });
        // Status 0 means the reply was read and parsed from initReply.
        var status = connection.InitAuthorization(init, out var reply);

        Assert.Equal(0, status);
        // The request is sent as header (version, type, big-endian length) followed by the mode
        // byte.
        Assert.Equal(new byte[] { 4, 0, 0, 5, 7 }, adapter.Written.Take());
        Assert.Equal(new byte[] { 0xAA, 0xBB }, reply.signature);
        Assert.Equal(0x01020304u, reply.nonce);
        Assert.Equal(new byte[] { 0x30 }, reply.vocom_pemcert);
        Assert.Equal(new byte[] { 0x39 }, reply.firmware_version);
        Assert.Empty(reply.serial_number);

        var response = new AuthRespMsg
        {
            header = new AuthMsgHeader { version = 4, type = 3, length = 30 },
            sign_algorithm = 1,
            sign_length = 1,
            signature = [0x11],
            nonce = 5,
            auth_cert_length = 1,
            auth_cert = [0x22],
            ocsp_response_length = 0,
            ocsp_response = [],
            status = 0,
            dt = 6,
            current_time = 7,
        };
        Assert.Equal(0, connection.SendAuthResponse(new AuthTokenSend(response)));
        // Multi-byte fields are sent big-endian, and current_time takes the last 8 bytes.
        Assert.Equal(
            new byte[] { 4, 3, 0, 30, 0, 1, 0, 1, 0x11, 0, 0, 0, 5, 0, 1, 0x22, 0, 0, 0, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0, 7 },
            adapter.Written.Take());

        // After the exchange the same read loop parses RP1210 frames, which may arrive in pieces.
        var connect = new ClientConnectReturn(3, 9).GetMessageBytes();
        var read = new ReadMessageReturn(3, [0x01, 0x02, 0x03]).GetMessageBytes();
        // The first read holds only the length and client id of the connect frame.
        adapter.Send([.. connect.Take(6)]);
        // This read finishes the connect frame and carries a whole second frame, so both must be
        // dispatched, in order.
        adapter.Send([.. connect.Skip(6), .. read]);

        // Waits on the reader thread, with a 5 s cap so a lost frame fails the test instead of
        // hanging it.
        Assert.True(dispatcher.Received.TryTake(out var first, 5000));
        Assert.True(dispatcher.Received.TryTake(out var second, 5000));
        Assert.Equal(9, Assert.IsType<ClientConnectReturn>(first).ReturnValue);
        Assert.Equal(new byte[] { 1, 2, 3 }, Assert.IsType<ReadMessageReturn>(second).ApiMessage);
        Assert.Equal(3, second.ClientId);
    }
}

using Torronix.ApciPlus.Vocom2Rp1210Client;
using Torronix.ApciPlus.Vocom2Rp1210Client.Exceptions;
using Xunit;

namespace Tests.Vocom2Rp1210Client;

public class Rp1210MessageTests
{
    [Fact]
    public void FrameIsReadAtItsOffsetOnlyOnceComplete()
    {
        // Expected layout: 4-byte big-endian total length 12 (header plus payload), 2-byte client
        // id 5, then 4 header bytes, then the payload.
        var frame = new ReadMessageReturn(5, [0xDE, 0xAD]).GetMessageBytes();
        Assert.Equal(new byte[] { 0, 0, 0, 12, 0, 5, 0, 0, 0, 4, 0xDE, 0xAD }, frame);

        // Two filler bytes in front, so the frame is parsed at offset 2, not 0.
        byte[] stream = [0xFF, 0xFF, .. frame];
        // One byte short of the declared length gives null, not an exception, so the caller waits
        // for more data.
        Assert.Null(Rp1210Message.CreateMessageFromVocom2(stream, 2, frame.Length - 1));

        var message = Assert.IsType<ReadMessageReturn>(Rp1210Message.CreateMessageFromVocom2(stream, 2, frame.Length));
        Assert.Equal(12, message.Length);
        Assert.Equal(5, message.ClientId);
        Assert.Equal(new byte[] { 0xDE, 0xAD }, message.ApiMessage);

        // A declared length of 9 on a 10-byte frame is rejected rather than truncated.
        Assert.Throws<InvalidLengthException>(() => Rp1210Message.CreateMessageFromVocom2([0, 0, 0, 9, 0, 5, 0, 0, 0, 4], 0, 10));
        // A declared length far larger than any frame is rejected at once, even with only 4 bytes
        // present.
        Assert.Throws<InvalidLengthException>(() => Rp1210Message.CreateMessageFromVocom2([0, 0, 0x10, 0x15], 0, 4));
    }

    [Fact]
    public void ReceiveBufferKeepsUnprocessedBytesWhenItCompacts()
    {
        var state = new ReceiveState<object>(new object());
        var buffer = state.GetReceiveBuffer();
        // Leaves 4000 bytes free, which is few enough that the next GetReceiveBuffer moves pending
        // data to the front.
        int nearlyFull = buffer.Array.Length - 4000;
        state.AccountForReadBytes(nearlyFull);
        buffer.Array[nearlyFull - 2] = 0x12;
        buffer.Array[nearlyFull - 1] = 0x34;
        state.AccountForProcessedBytes(nearlyFull - 2);

        var compacted = state.GetReceiveBuffer();

        // The two unprocessed bytes must survive the move and now start at index 0.
        Assert.Equal(0, compacted.DataIndex);
        Assert.Equal(2, compacted.DataLength);
        Assert.Equal(new byte[] { 0x12, 0x34 }, compacted.Array.Take(2));
        state.AccountForProcessedBytes(2);
        // Once everything is processed, the data index goes back to 0.
        Assert.Equal(0, state.Buffer.DataIndex);
    }
}

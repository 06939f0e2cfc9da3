using System.Linq;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler;
using Torronix.ApciPlus.Utilities;
using Xunit;

namespace Tests.ApciPlus;

public class Iso15765SegmentationTests
{
    private static readonly AI Ai = new(0xF1, 0x10, TAType.Physical);

    [Fact]
    public void LongMessageSplitsIntoFirstAndConsecutiveFramesAndIsReassembled()
    {
        byte[] message = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
        // Splits the message into CAN frames without padding.
        var frames = new N_SDU(MessageType.Diagnostics, Ai, message, 20, false, Iso15765AddressConverter.Default).Decompose();

        // 20 bytes with normal addressing: FF with 6 bytes, then CF 7 and CF 7.
        Assert.Equal(new[] { N_PCItype.FirstFrame, N_PCItype.ConsecutiveFrame, N_PCItype.ConsecutiveFrame }, frames.Select(f => f.N_PCItype));
        // High nibble 1 marks a first frame, and the remaining 12 bits hold the length 20. A first
        // frame carries 6 bytes and each consecutive frame carries 7: 6 + 7 + 7 = 20.
        Assert.Equal(new byte[] { 0x10, 20 }, frames[0].PCI);
        // Sequence numbers start at 1 after the first frame.
        Assert.Equal(new byte[] { 1, 2 }, frames.Skip(1).Select(f => ((ConsecutiveFrame)f).SN));

        var received = new N_SDU(false, Iso15765AddressConverter.Default);
        Assert.True(received.Append((FirstFrame)frames[0]));
        Assert.True(received.Append((ConsecutiveFrame)frames[1]));
        Assert.False(received.IsComplete);
        Assert.True(received.Append((ConsecutiveFrame)frames[2]));
        Assert.True(received.IsComplete);
        // MessageData can be longer than the message, so only Length bytes are compared.
        Assert.Equal(message, received.MessageData.Take((int)received.Length));
    }

    [Fact]
    public void ConsecutiveFrameOutOfSequenceIsRejected()
    {
        byte[] message = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
        var frames = new N_SDU(MessageType.Diagnostics, Ai, message, 20, false, Iso15765AddressConverter.Default).Decompose();

        var received = new N_SDU(false, Iso15765AddressConverter.Default);
        Assert.True(received.Append((FirstFrame)frames[0]));
        // Skipping sequence number 1 is refused, and the message stays incomplete.
        Assert.False(received.Append((ConsecutiveFrame)frames[2]));
        Assert.False(received.IsComplete);
    }

    [Fact]
    public void ShortMessageGoesInOneSingleFrame()
    {
        var frames = new N_SDU(MessageType.Diagnostics, Ai, new byte[] { 0x22, 0xF1, 0x90 }, 3, false, Iso15765AddressConverter.Default).Decompose();

        var single = Assert.IsType<SingleFrame>(Assert.Single(frames));
        // A 3-byte message fits one single frame, whose length field holds 3.
        Assert.Equal(3, single.SF_DL);
    }
}

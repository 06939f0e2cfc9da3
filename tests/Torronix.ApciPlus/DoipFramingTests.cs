using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Xunit;

namespace Tests.ApciPlus;

public class DoipFramingTests
{
    [Fact]
    public void DiagnosticMessageIsFramedAndParsedBack()
    {
        var sent = new DiagnosticMessage(0x0E80, 0x1001, new byte[] { 0x22, 0xF1, 0x90 });

        // Generic header: version, inverse version, payload type 0x8001, payload length 4 + 3.
        Assert.Equal(new byte[] { 0x80, 0x01, 0x00, 0x00, 0x00, 0x07 }, sent.Bytes[2..8]);
        // The second header byte is the bitwise inverse of the protocol version.
        Assert.Equal((byte)~sent.Bytes[0], sent.Bytes[1]);

        var parsed = Assert.IsType<DiagnosticMessage>(DoipMessageFactory.CreateMessage(sent.Bytes, 0, (uint)sent.Bytes.Length));
        Assert.Equal(PayloadType.DiagnosticMessage, parsed.PayloadType);
        Assert.Equal((ushort)0x0E80, parsed.SourceAddress);
        Assert.Equal((ushort)0x1001, parsed.TargetAddress);
        Assert.Equal(new byte[] { 0x22, 0xF1, 0x90 }, parsed.UserData);
    }

    [Fact]
    public void IncompleteMessageGivesNoMessage()
    {
        var sent = new DiagnosticMessage(0x0E80, 0x1001, new byte[] { 0x22, 0xF1, 0x90 });

        // One byte short gives null rather than an exception, so the caller can wait for the rest.
        Assert.Null(DoipMessageFactory.CreateMessage(sent.Bytes, 0, (uint)sent.Bytes.Length - 1));
    }
}

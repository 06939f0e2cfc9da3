using Torronix.ApciPlus.Logging;
using Xunit;

namespace Tests.Logging;

public class LogFilterTests
{
    [Fact]
    public void TransferDataIsCutOnlyWhenDisabled()
    {
        byte[] transfer = [0x36, 0x01, 0xAA, 0xBB];

        // With the first argument true, only the service byte and the one after it are kept.
        Assert.Equal("[36 01 ...]", LogFilter.Filter(true, transfer, true, false));
        Assert.Equal("[36 01 aa bb]", LogFilter.Filter(false, transfer, true, false));
        // With the third argument false, bytes are written in decimal: 0x36 is 54.
        Assert.Equal("[54 1 ...]", LogFilter.Filter(true, [0x36, 0x01, 0xAA], false, false));
    }

    [Fact]
    public void RawDoipFrameIsCutAfterTheServiceByte()
    {
        byte[] frame = new byte[16];
        // The service byte sits at index 12, after the 8-byte DoIP header and the two 2-byte
        // addresses.
        frame[12] = 0x36;
        frame[13] = 0x05;

        string text = LogFilter.Filter(true, frame, true, true);

        Assert.EndsWith("36 05 ...]", text);
        // There are 14 spaces: between the 14 bytes kept (the 12 header bytes in full plus two)
        // and before the "...".
        Assert.Equal(14, text.Split(' ').Length - 1);
    }
}

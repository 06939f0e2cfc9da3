using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Xunit;
using FileTransfer = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestFileTransfer;
using ReadDid = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier;

namespace Tests.ApciPlus;

public class Iso14229RequestTests
{
    [Fact]
    public void ReadDataByIdentifierRequestCarriesEachDidBigEndian()
    {
        var request = new ReadDid.RequestParams { DataIdentifier = new ushort[] { 0xF190, 0xF18C } };

        // The service id comes first, then each identifier high byte first, in the given order.
        Assert.Equal(new byte[] { 0x22, 0xF1, 0x90, 0xF1, 0x8C }, request.GetMessage(0x22));
    }

    [Fact]
    public void RequestFileTransferLaysOutModePathAndSizes()
    {
        var request = new FileTransfer.RequestParams
        {
            ModeOfOperation = (byte)ModeOfOperation.ReplaceFile,
            FilePathAndName = new byte[] { (byte)'a', (byte)'b' },
            DataFormatIdentifier = 0x00,
            FileSizeParameterLength = 2,
            FileSizeUnCompressed = 0x1234,
            FileSizeCompressed = 0x0100,
        };

        // Mode 0x03, a 2-byte path length, the path, the data format, the size-parameter length 2,
        // then each size in 2 bytes.
        Assert.Equal(new byte[] { 0x38, 0x03, 0x00, 0x02, (byte)'a', (byte)'b', 0x00, 0x02, 0x12, 0x34, 0x01, 0x00 },
            request.GetMessage(0x38));
    }
}

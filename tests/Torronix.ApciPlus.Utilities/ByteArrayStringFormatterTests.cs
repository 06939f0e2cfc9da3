using Torronix.ApciPlus.Utilities;
using Xunit;

namespace Tests.Utilities;

public class ByteArrayStringFormatterTests
{
    [Fact]
    public void FormatsDecimalHexNullAndPartOfArray()
    {
        Assert.Equal("[1 255]", ByteArrayStringFormatter.ByteArrayToFormattedString([1, 255], false));
        // The count 2 limits output to the first two bytes.
        Assert.Equal("[0a 0b]", ByteArrayStringFormatter.ByteArrayToFormattedString([10, 11, 12], 2, true));
        Assert.Equal("[null]", ByteArrayStringFormatter.ByteArrayToFormattedString(null!, true));
        // This takes two elements starting at index 1.
        Assert.Equal("0B-0C", FormattedArray<byte>.Format("{0:X2}", "-", [10, 11, 12, 13], 2, 1));
    }
}

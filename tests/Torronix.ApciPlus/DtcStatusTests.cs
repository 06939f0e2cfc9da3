using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Xunit;

namespace Tests.ApciPlus;

public class DtcStatusTests
{
    /// <summary>
    /// The node id and DTC value do not affect the status; only the status byte is varied.
    /// </summary>
    private static Status StatusOf(DtcStatusByte statusByte) =>
        new Tea2PlusFault(new Tea2PlusNodeId(0x10), new Dtc(0x123456), statusByte).Status;

    [Fact]
    public void StatusFollowsTheDtcStatusBits()
    {
        // TestFailed wins over every other bit.
        Assert.Equal(Status.Active, StatusOf(DtcStatusByte.TestFailed | DtcStatusByte.ConfirmedDtc));
        // Confirmed but not currently failing counts as Inactive.
        Assert.Equal(Status.Inactive, StatusOf(DtcStatusByte.ConfirmedDtc));
        Assert.Equal(Status.Inactive, StatusOf(DtcStatusByte.TestFailedSinceLastClear));
        // No bits set means the test ran and passed.
        Assert.Equal(Status.VerifiedOK, StatusOf(DtcStatusByte.None));
        // A test that has not completed since the last clear gives no verdict.
        Assert.Equal(Status.Undefined, StatusOf(DtcStatusByte.TestNotCompletedSinceLastClear));
    }

    [Fact]
    public void DtcSplitsIntoItsThreeBytes()
    {
        var dtc = new Dtc(0x123456);

        Assert.Equal(0x12, dtc.HighByte);
        Assert.Equal(0x34, dtc.MiddleByte);
        Assert.Equal(0x56, dtc.FailureTypeByte);
        // The three-byte constructor equals the 24-bit one, so equality is by value.
        Assert.Equal(dtc, new Dtc(0x12, 0x34, 0x56));
    }
}

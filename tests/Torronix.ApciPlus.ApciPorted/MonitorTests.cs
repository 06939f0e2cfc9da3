using System.Collections.Generic;
using System.Text;
using Torronix.ApciPlus.ApciPorted;
using Torronix.ApciPlus.ApciPorted.Monitoring;
using Xunit;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace Tests.ApciPorted;

/// <summary>
/// Parameter monitoring of a legacy unit: PID values broadcast on the J1587 bus are kept per PID
/// and read back converted.
/// </summary>
public class MonitorTests
{
    private const byte Mid = 0x80;

    [Fact]
    public void BroadcastPidIsReadBackScaled()
    {
        var monitor = new CMidMonitor();
        monitor.StartPids(new List<short> { 110 });
        monitor.MsgReceived(new List<byte> { 110, 100 });

        var coolant = new PIDStruct { sPIDNumber = 110, bFormat = 0, sPreOffset = 0, sResolution = 0.5f, sOffset = -40 };
        var value = new double[1];
        ReturnCode ret = monitor.CheckPid(Mid, 110, new ConversionDefinition(coolant), false, out int p1Time, value, null!);

        Assert.Equal(ReturnCode.Ok, ret);
        Assert.Equal(10.0, value[0]);
        Assert.True(p1Time >= 0);
    }

    [Fact]
    public void MultiSectionPidIsJoinedInSectionOrderOnly()
    {
        var monitor = new CMidMonitor();
        monitor.StartPids(new List<short> { 243 });
        var text = new PIDStruct { sPIDNumber = 243, bFormat = 1 };

        // PID 192 carries PID 243 in three sections: 0 (with the total length 5), 1 and 2.
        monitor.MsgReceived(new List<byte> { 192, 5, 243, 0x20, 5, (byte)'A', (byte)'B' });
        monitor.MsgReceived(new List<byte> { 192, 3, 243, 0x22, (byte)'E' });
        monitor.MsgReceived(new List<byte> { 192, 4, 243, 0x21, (byte)'C', (byte)'D' });

        // Section 2 came before section 1 and was dropped, so the value is not there yet.
        var value = new StringBuilder();
        Assert.Equal(ReturnCode.ConversionDataUnavailable,
            monitor.CheckPid(Mid, 243, new ConversionDefinition(text), false, out _, null!, value));

        monitor.MsgReceived(new List<byte> { 192, 3, 243, 0x22, (byte)'E' });

        Assert.Equal(ReturnCode.Ok, monitor.CheckPid(Mid, 243, new ConversionDefinition(text), false, out _, null!, value));
        Assert.Equal("ABCDE", value.ToString());
    }

    [Fact]
    public void ProprietaryPpidsAreEachReadAndNotTakenForPids()
    {
        var monitor = new CMidMonitor();
        monitor.StartPids(new List<short> { 17 });
        monitor.StartPpids(new List<short> { 10, 20 });

        // PID 254 takes the rest of the message: a leading byte, the count 5, command 212 (PPID
        // page 1), then PPID 10 = 0x11 and PPID 20 = 0x22.
        monitor.MsgReceived(new List<byte> { 254, Mid, 5, 212, 10, 0x11, 20, 0x22 });

        var value = new double[1];
        var ppid = new PPIDStruct { sPPIDNumber = 20, bFormat = 0, sResolution = 1 };
        Assert.Equal(ReturnCode.Ok, monitor.CheckPid(Mid, 20, new ConversionDefinition(ppid), true, out _, value, null!));
        Assert.Equal(0x22, value[0]);
        var pid = new PIDStruct { sPIDNumber = 17, bFormat = 0, sResolution = 1 };
        Assert.Equal(ReturnCode.ConversionDataUnavailable,
            monitor.CheckPid(Mid, 17, new ConversionDefinition(pid), false, out _, value, null!));
    }
}

using AdapterLocate.Commons.Services;
using Dordera.ProdCom.Types.Model.Device;
using Xunit;

namespace Tests.AdapterLocate;

public class SlpParserTests
{
    [Fact]
    public void Parse_ReadsTheKeyValuePairsAnAdapterSends()
    {
        // Device name and SSID come hex encoded, DateTime as seconds since 1970.
        var reply = "(DeviceId=7),(DeviceName=576F726B73686F7020),(DeviceStatus=Idle),(DeviceVariant=1)," +
                    "(ConnectionType=Usb),(IP=10.1.2.3),(IP6=fe80::1),(SerialNumber=100234),(Kl15=1),(Kl30=0)," +
                    "(DateTime=86400),(WlanSignalStrength=RSSI=42),(SF2 Version=3.1),(SSID=564F434F4D),(KL30=24100)";

        var info = new SlpParser().Parse(System.Text.Encoding.ASCII.GetBytes(reply));

        Assert.Equal(7, info.DeviceId);
        Assert.Equal("Workshop", info.DeviceName);
        Assert.Equal(VocomStatus.Idle, info.DeviceStatus);
        Assert.Equal(Vocom2Type.Tough, info.DeviceVariant);
        Assert.Equal(Vocom2ConnectionType.Usb, info.ConnectionType);
        Assert.Equal("10.1.2.3", info.IpAddress);
        Assert.Equal("fe80::1", info.IPv6);
        Assert.Equal("100234", info.SerialNumber);
        Assert.True(info.Kl15);
        Assert.False(info.Kl30);
        // 86400 s is one day after 1970-01-01, so the expected result is 01/02/1970 00:00:00.
        Assert.Equal("01/02/1970 00:00:00", info.DateTime);
        Assert.Equal(42, info.WlanSignalStrength);
        Assert.Equal(AuthenticationMethod.SeedAndKey, info.AuthenticationMethod);
        Assert.Equal("VOCOM", info.SSID);
        Assert.Equal(24100, info.KL30mV);
    }

    /// <summary>
    /// A missing version and one with no dot both give Basic.
    /// </summary>
    [Theory]
    [InlineData(null, AuthenticationMethod.Basic)]
    [InlineData("7", AuthenticationMethod.Basic)]
    [InlineData("100.2", AuthenticationMethod.Ssl)]
    [InlineData("3.1", AuthenticationMethod.SeedAndKey)]
    [InlineData("0.5", AuthenticationMethod.None)]
    public void ParseAuthenticationMethod_FollowsTheMainFirmwareVersion(string? sf2Version, AuthenticationMethod expected)
    {
        Assert.Equal(expected, new SlpParser().ParseAuthenticationMethod(sf2Version));
    }

    [Fact]
    public void Parse_RejectsAnUnknownDeviceVariant()
    {
        // Parsing throws on variant 2 even though other pairs follow it.
        Assert.Throws<ArgumentOutOfRangeException>(() => new SlpParser().Parse("(DeviceVariant=2),(DeviceId=1)"));
    }
}

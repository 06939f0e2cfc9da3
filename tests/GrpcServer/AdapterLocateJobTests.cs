using System.Text.Json.Nodes;
using Dordera.ProdCom.Proto;
using Grpc.Core;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>Adapter locate through the program, in a network namespace of its own, with the adapter and SOVD stand-ins.</summary>
public class AdapterLocateJobTests
{
    private const string Adapter = "127.0.24.2";
    private const string Sovd = "127.0.24.4";

    [Fact]
    public void GetDevice_AnswersTheAdapterStandInsStatus_AndFailsWhereNoAdapterIs()
    {
        // Outside the network namespace the test returns at once and makes no checks.
        if (!NetworkNamespace.Inside(GetType())) return;
        using var adapter = RunningProcess.StandIn("Vocom2Adapter", "listening", "--address", Adapter);
        using var program = ProgramRun.Start();

        var device = program.Call<GetDeviceResponse>("AdapterLocateService", "GetDevice", new GetDeviceRequest { IpAddress = Adapter }).Response;

        Assert.Equal(("TGW-24", "2400024", Vocom2Type.Tgw, VocomStatus.Idle, Adapter, "workshop"),
            (device.DeviceName, device.SerialNumber, device.DeviceVariant, device.DeviceStatus, device.IpAddress, device.Ssid));
        Assert.Equal(("2.4.1", "1.3.0", "2.4.1", AuthenticationMethod.None),
            (device.PackageVersion, device.VersionBootImage, device.VersionAppImage, device.AuthenticationMethod));
        Assert.Throws<RpcException>(() => program.Call<GetDeviceResponse>("AdapterLocateService", "GetDevice", new GetDeviceRequest { IpAddress = "127.0.24.3" }));
    }

    [Fact]
    public void GetDeviceListEx_ListsTheRp1210Vendor_AndTheTgwAndSovdStandInsByMdns()
    {
        if (!NetworkNamespace.Inside(GetType())) return;
        var work = Directory.CreateTempSubdirectory("adapterlocate-");
        var drivers = Path.Combine(RunningProcess.SolutionFolder, "stubs", "Vocom2Adapter", "rp1210");
        // On Linux the backslash path is not rooted. The INI file is written into the work folder
        // under that literal name, and the next line creates a subdirectory with the same literal
        // name. The program started in this folder is expected to find the vendor there.
        File.Copy(Path.Combine(drivers, "RP121032.INI"), Path.Combine(work.FullName, @"C:\Windows\RP121032.INI"));
        File.Copy(Path.Combine(drivers, "STANDIN.ini"), Path.Combine(work.CreateSubdirectory(@"C:\Windows").FullName, "STANDIN.ini"));
        using var adapter = RunningProcess.StandIn("Vocom2Adapter", "listening", "--address", Adapter);
        // The SOVD vehicle's chassis id as announced with its make (chassis and make, 11 + 5 characters).
        var vehicle = JsonNode.Parse(File.ReadAllText(Path.Combine(RunningProcess.SolutionFolder, "stubs", "SovdServer", "vehicle.json")))!;
        vehicle["chassis_id"] = "FH   123456TRUCK";
        File.WriteAllText(Path.Combine(work.FullName, "vehicle.json"), vehicle.ToJsonString());
        using var sovd = RunningProcess.StandIn("SovdServer", "listening", "--address", Sovd, "--port", "8443", "--vehicle", Path.Combine(work.FullName, "vehicle.json"));
        using var program = ProgramRun.StartIn(work);

        var list = new List<AdapterInfo>();
        // Polls once a second for up to 40 seconds until all three entries (vendor, TGW and SOVD
        // host) are listed, since the mDNS-found hosts may not appear in the first answer.
        for (var end = DateTime.UtcNow.AddSeconds(40); DateTime.UtcNow < end && list.Count < 3; Thread.Sleep(1000))
        {
            list = program.Call<GetDeviceListExResponse>("AdapterLocateService", "GetDeviceListEx", new GetDeviceListExRequest()).AdapterList.ToList();
        }

        // Each kind of entry must occur exactly once.
        var vendor = Assert.Single(list, a => a.Rp1210Info != null).Rp1210Info;
        Assert.Equal(("STANDIN", "Adapter stand-in", 1), (vendor.Rp1210Name, vendor.Name, vendor.DeviceInfoList.Single().DeviceId));
        var tgw = Assert.Single(list, a => a.Vocom2Info != null).Vocom2Info;
        Assert.Equal(("TGW-24", Adapter, Vocom2Type.Tgw), (tgw.DeviceName, tgw.IpAddress, tgw.DeviceVariant));
        var host = Assert.Single(list, a => a.SovdInfo != null).SovdInfo;
        Assert.Equal(("SOVD stand-in vehicle", Sovd, $"https://{Sovd}:8443/", 8443), (host.PhysicalId, host.IpAddress, host.AccessUrl, host.Port));
        // The VIN comes unchanged from vehicle.json. The chassis id is split into series "FH" and
        // number "123456", and "TRUCK" is the make.
        Assert.Equal(("YV2RTY0A5KB123456", "FH", "123456", "TRUCK"),
            (host.ProductIdentifier.Vin, host.ProductIdentifier.ChassisIdentifier.Series, host.ProductIdentifier.ChassisIdentifier.Number, host.ProductIdentifier.Make));
    }
}

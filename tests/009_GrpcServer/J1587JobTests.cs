using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// The adapter stand-in with vehicle-j1587.json (one J1587 unit, MID 128), the program connected once OFFLINE: its
/// J1587 node listing opens the APCI communication, which the adapter library refuses without the APCI password.
/// </summary>
public sealed class J1587Truck : IDisposable
{
    public J1587Truck()
    {
        Truck = new Truck("127.0.25.10", null, "--vehicle", Path.Combine(RunningProcess.SolutionFolder, "stubs", "Vocom2Adapter", "vehicle-j1587.json"));
        Connected = Truck.Connect();
    }

    public Truck Truck { get; }

    public List<ProgressResponse> Connected { get; }

    public void Dispose() => Truck.Dispose();
}

public class J1587JobTests(J1587Truck vehicle) : IClassFixture<J1587Truck>
{
    private readonly Truck truck = vehicle.Truck;

    [Fact]
    public void Connect_OfAVehicleWithAJ1587Unit_EndsInTheApciPasswordRefusal()
    {
        Assert.Equal("APCI function UseRp1210Communication returned AccessDenied.", vehicle.Connected.Last().Error.Message);
    }

    [Fact]
    public void SetBroadcast_SetNodeNormalMode_AndWriteNode_OnTheJ1587Unit_AnswerNotConnected()
    {
        var unit = new NodeIdentifier { J1587 = new J1587NodeIdentifier { Mid = 128 } };
        var package = new J1587NodeProgrammingPackage { Node = new J1587Node { NodeIdentifier = unit.J1587 }, ContentReferenceList = { "sw.bin" } };

        var errors = new[]
        {
            truck.Program.Stream<ProgressResponse>("ProductService", "SetBroadcast", new BroadcastRequest { Header = truck.Header, Enabled = true }).Last().Error,
            truck.Program.Stream<ProgressResponse>("ProductService", "SetBroadcast", new BroadcastRequest { Header = truck.Header }).Last().Error,
            truck.Program.Stream<ProgressResponse>("ProductService", "SetNodeNormalMode", new NodeNormalModeRequest { Header = truck.Header, NodeIdentifier = unit }).Last().Error,
            truck.Program.Stream<WriteNodeResponse>("ProductService", "WriteNode", new WriteNodeRequest
                { Header = truck.Header, WriteNodeInput = new WriteNodeInput { J1587NodeProgrammingPackage = package } }).Last().Error,
        };

        // The refused Connect left the vehicle disconnected: each job stops before its J1587 path.
        Assert.All(errors, error => Assert.Equal(30002, error.Code));
    }
}

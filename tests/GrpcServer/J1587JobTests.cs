using Xunit;

namespace Tests.GrpcServer;

public class J1587JobTests
{
    /// <summary>
    /// The adapter stand-in with vehicle-j1587.json (one J1587 unit, MID 128): the program's J1587 node listing opens
    /// the APCI communication, which the adapter library refuses without the APCI password, so the vehicle stays
    /// disconnected and SetBroadcast, SetNodeNormalMode and WriteNode on the unit answer NotConnected.
    /// </summary>
    [Fact]
    public void Connect_OfAVehicleWithAJ1587Unit_EndsInTheApciPasswordRefusal()
    {
        using var truck = new Truck("127.0.25.10", null, "--vehicle", Path.Combine(RunningProcess.SolutionFolder, "stubs", "Vocom2Adapter", "vehicle-j1587.json"));

        Assert.Equal("APCI function UseRp1210Communication returned AccessDenied.", truck.Connect().Last().Error.Message);
    }
}

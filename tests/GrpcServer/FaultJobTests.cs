using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// The fault and unit control jobs on the adapter stand-in's vehicle (vehicle.json: UDS unit 17 with two DTCs, one with
/// a snapshot of ROAD_SPEED_LIMIT and WORK_LIGHT; J1939 unit 00 with an active DM1 fault and its lamps and a previously
/// active DM2 fault), connected Online (the backend's metadata decodes the snapshot).
/// </summary>
public class FaultTruck(string address, string backend) : ConnectedTruck(address, backend)
{
    /// <summary>
    /// Lists active and inactive faults of every unit. When DTCs are given, the request is narrowed
    /// to the UDS unit, because node identifiers are only added then.
    /// </summary>
    public List<ListFaultsResponse> ListFaults(bool snapshot = false, params FaultIdentifier[] faults)
    {
        var request = new ListFaultsRequest { Header = Truck.Header, Snapshot = snapshot, FaultIdentifiers = { faults } };
        request.FaultReadoutTypes.Add([FaultReadoutType.IncludeActive, FaultReadoutType.IncludeInactive]);
        // With no faults the node list stays empty and every unit is read; with faults the
        // identifiers are asked of Unit alone.
        if (faults.Length > 0) request.NodeIdentifiers.Add(Unit);
        return Truck.Program.Stream<ListFaultsResponse>("ProductService", "ListFaults", request, 120);
    }
}

/// <summary>
/// Reading and clearing each get their own adapter and backend addresses, so clearing cannot empty
/// the faults the reading tests expect.
/// </summary>
public class FaultReadingTruck() : FaultTruck("127.0.21.10", "127.0.21.11");

public class FaultClearingTruck() : FaultTruck("127.0.21.20", "127.0.21.21");

public class FaultJobTests(FaultReadingTruck fixture) : IClassFixture<FaultReadingTruck>
{
    /// <summary>
    /// Connect returns the fixture itself, so the cast holds because the fixture is a FaultTruck.
    /// </summary>
    private readonly FaultTruck vehicle = (FaultTruck)fixture.Connect();

    [Fact]
    public void ListFaults_ReturnsTheUnitsFaultsWithStatus_TheSnapshot_AndTheDm1Lamps()
    {
        // The stream also carries responses without a fault; only those with FaultsReadout.Fault
        // are kept.
        var faults = vehicle.ListFaults(snapshot: true).Where(r => r.FaultsReadout?.Fault != null).Select(r => r.FaultsReadout).ToList();

        // ToDictionary throws on a duplicate key, so each DTC code must be reported only once.
        var uds = faults.Where(f => f.Fault.Iso14229FaultIdentifier != null).ToDictionary(f => f.Fault.Iso14229FaultIdentifier.FailureComponentIdentifierDisplayValue, f => f.Fault);
        Assert.Equal(TorronixFaultStatus.Active, uds["U0155"].TorronixFaultStatus);
        Assert.Equal(TorronixFaultStatus.Inactive, uds["U1100"].TorronixFaultStatus);
        // Record 10 of U0155-01: ROAD_SPEED_LIMIT 0x0050 (80 * 0.5 by the backend's formula), WORK_LIGHT 1.
        Assert.Equal(["ROAD_SPEED_LIMIT", "WORK_LIGHT"], uds["U0155"].Iso14229FaultSnapshot.Snapshots.Select(s => s.ParameterIdentifier.Code));
        Assert.Equal(40, uds["U0155"].Iso14229FaultSnapshot.Snapshots[0].Value.Double.Value);

        // The whole readout is kept, not just the fault, because the DM1 lamps sit beside the
        // fault. A second fault with the same SPN would throw here.
        var j1939 = faults.Where(f => f.Fault.J1939FaultIdentifier != null).ToDictionary(f => f.Fault.J1939FaultIdentifier.SuspectParameterNumber);
        Assert.Equal(TorronixFaultStatus.Active, j1939[110].Fault.TorronixFaultStatus);
        Assert.True(j1939[110].Lamps.AmberWarningLamp.IsActive);
        // SPN 100 is the DM2 entry, so it is previously active rather than active, with failure
        // mode 1.
        Assert.Equal((1, TorronixFaultStatus.Inactive), (j1939[100].Fault.J1939FaultIdentifier.FailureModeIdentifier, j1939[100].Fault.TorronixFaultStatus));
    }

    [Fact]
    public void ListFaults_OfTwoDtcsOfTheUnit_ReturnsBoth_WithTheUnitsStatusBytes()
    {
        static FaultIdentifier Dtc(string code, int failureType) => new() { Iso14229FaultIdentifier = new() { FailureComponentIdentifierDisplayValue = code, FailureTypeByte = failureType } };

        // One request per DTC at once: the second waits its turn on the unit's channel.
        var responses = vehicle.ListFaults(true, Dtc("U0155", 0x01), Dtc("U1100", 0x87));

        // Both DTCs must be read without error even though they go to the same unit.
        Assert.All(responses, r => Assert.Null(r.Error));
        var statusBytes = responses.Where(r => r.FaultsReadout?.Fault != null).Select(r => r.FaultsReadout.Fault)
            .ToDictionary(f => f.Iso14229FaultIdentifier.FailureComponentIdentifierDisplayValue, f => f.StatusByte?.RawValue);
        // vehicle.json: C15501 with status 2F, D10087 with status 28.
        Assert.Equal(new Dictionary<string, uint?> { ["U0155"] = 0x2F, ["U1100"] = 0x28 }, statusBytes);
    }

    [Fact]
    public void ListFaults_OfADtcTheUnitDoesNotHold_EndsInTheUnitsNegativeResponse()
    {
        var unknown = new FaultIdentifier { Iso14229FaultIdentifier = new() { FailureComponentIdentifierDisplayValue = "U0777", FailureTypeByte = 1 } };

        // The unit's negative response arrives as the last message of the stream.
        var error = vehicle.ListFaults(true, unknown).Last().Error;

        // The match is on text, so it depends on the NRC name, its code 0x31 and the service name
        // together.
        Assert.Contains("RequestOutOfRange (0x31) received for SI ReadDTCInformation", error.Message);
    }

    [Fact]
    public void ListLamps_ReturnsTheDm1Lamps()
    {
        var lamps = vehicle.Truck.Program.Stream<ListLampsResponse>("ProductService", "ListLamps", new ListLampsRequest { Header = vehicle.Truck.Header }).Last(r => r.Lamps != null).Lamps;

        Assert.Equal((true, false, false), (lamps.AmberWarningLamp.IsActive, lamps.RedStopLamp.IsActive, lamps.MalfunctionIndicatorLamp.IsActive));
    }

    [Fact]
    public void ReadVehiclePowerState_ReturnsTheStateOfDid0101()
    {
        var readout = vehicle.Truck.Program.Stream<ReadVehiclePowerStateResponse>("ProductService", "ReadVehiclePowerState",
            new ReadVehiclePowerStateRequest { Header = vehicle.Truck.Header }).Last(r => r.VehiclePowerStateReadout != null);

        Assert.Equal(VehiclePowerState.On, readout.VehiclePowerStateReadout.VehiclePowerState);
    }

    [Fact]
    public void ResetNodes_SendsTheNodeAnEcuReset()
    {
        var responses = vehicle.Truck.Program.Stream<ProgressResponse>("ProductService", "ResetNodes",
            new ResetNodesRequest { Header = vehicle.Truck.Header, ResetType = NodeResetType.HardReset, NodeIdentifiers = { ConnectedTruck.Unit.Iso14229 } });

        // Progress 100 only shows the job finished. The adapter's log shows the reset reached the
        // unit with sub-function 01.
        Assert.Equal(100, responses.Last().Progress);
        Assert.Contains("UDS unit 17: ECUReset 01", vehicle.Truck.Adapter.Output);
    }

    [Fact]
    public void SetBroadcastAndSetNodeNormalMode_OnAVehicleWithoutJ1587_AreRefused()
    {
        var broadcast = vehicle.Truck.Program.Stream<ProgressResponse>("ProductService", "SetBroadcast", new BroadcastRequest { Header = vehicle.Truck.Header, Enabled = true });
        var normalMode = vehicle.Truck.Program.Stream<ProgressResponse>("ProductService", "SetNodeNormalMode",
            new NodeNormalModeRequest { Header = vehicle.Truck.Header, NodeIdentifier = ConnectedTruck.Unit });

        // Both run on J1587 units only (ElvaRo.Core.ActorModel's broadcast and normal mode setters): SupportedProtocolsNotFoundException.
        Assert.Equal((30010, 30010), (broadcast.Last().Error.Code, normalMode.Last().Error.Code));
    }
}

public class ClearFaultsJobTests(FaultClearingTruck fixture) : IClassFixture<FaultClearingTruck>
{
    private readonly FaultTruck vehicle = (FaultTruck)fixture.Connect();

    [Fact]
    public void ClearFaults_ClearsEveryUnitsFaults_AndAListingAfterItReturnsNone()
    {
        // With no node identifiers, every unit is cleared.
        var responses = vehicle.Truck.Program.Stream<ClearFaultsResponse>("ProductService", "ClearFaults", new ClearFaultsRequest { Header = vehicle.Truck.Header }, 120);

        Assert.Null(responses.Last().Error);
        Assert.Contains("UDS unit 17: ClearDiagnosticInformation FFFFFF, 2 faults cleared", vehicle.Truck.Adapter.Output);
        // The unit acknowledges DM3 and DM11, which answers each request: neither is sent again.
        Assert.Equal(["DM3", "DM11"], vehicle.Truck.Adapter.Output.Split('\n').Where(l => l.StartsWith("J1939 unit 00: DM")).Select(l => l.Split(' ')[3]));
        // After clearing, the listing may hold progress or other responses but no fault readout.
        Assert.DoesNotContain(vehicle.ListFaults(), r => r.FaultsReadout?.Fault != null);
    }

    [Fact]
    public void ClearFaults_OfTheUdsUnit_EndsItsSessionOnceTheTesterPresentFreesTheChannel()
    {
        // The functional default session waits for the tester present (Torronix.ApciPlus HandlerBusy) until its handler goes idle,
        // not for the 30 s retry interval.
        var responses = vehicle.Truck.Program.Stream<ClearFaultsResponse>("ProductService", "ClearFaults",
            new ClearFaultsRequest { Header = vehicle.Truck.Header, NodeIdentifiers = { ConnectedTruck.Unit } }, 20);

        // The limit of 20 passed to Stream is kept short, so a session end that waited for the
        // retry interval would fail here.
        Assert.Null(responses.Last().Error);
    }
}

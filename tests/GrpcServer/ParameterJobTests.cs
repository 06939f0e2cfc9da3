using Dordera.ProdCom.Proto;
using Xunit;

namespace Tests.GrpcServer;

/// <summary>
/// The parameter and routine jobs on the UDS unit of the adapter stand-in, connected Online: its metadata (the
/// backend stand-in's metadata.json) names ROAD_SPEED_LIMIT (DID 4110, uint16 times 0.5, written after security
/// access 0x15), WORK_LIGHT (DID 4120, uint8, IO-controlled) and the routine BRAKE_TEST (0301).
/// </summary>
public class ConnectedTruck(string address, string? backend, params string[] adapterArguments) : IDisposable
{
    public Truck Truck { get; } = new(address, backend, adapterArguments);

    /// <summary>Connects once (Online where a backend runs, else OFFLINE), at the first test that asks.</summary>
    public ConnectedTruck Connect()
    {
        // Only the first call connects, and the connection must reach progress 100 or the fixture
        // fails. Later calls return the same truck.
        lock (Truck) if (!connected) Assert.Equal(100, Truck.Connect().Last().Progress);
        connected = true;
        return this;
    }

    private bool connected;

    public static readonly NodeIdentifier Unit = new() { Iso14229 = new Iso14229NodeIdentifier { NodeName = new NodeName { Family = 17, Type = 1, Position = 1 } } };

    /// <summary>The unit's values of the parameters, from ListParameters.</summary>
    public Dictionary<string, Value> List(params string[] codes)
    {
        var request = new ListParametersRequest { Header = Truck.Header };
        request.ReadParameterInputs.AddRange(codes.Select(code => new ReadParameterInput
            { ParameterIdentifier = new ParameterIdentifier { Code = code }, NodeIdentifiers = { Unit } }));
        // Each readout must hold exactly one value. A code asked twice would make ToDictionary
        // throw.
        return Truck.Program.Stream<ListParametersResponse>("ProductService", "ListParameters", request)
            .Where(r => r.ParameterReadout != null)
            .ToDictionary(r => r.ParameterReadout.ParameterIdentifier.Code, r => Assert.Single(r.ParameterReadout.ValueList).Value);
    }

    /// <summary>
    /// The value is always sent as a double, and the metadata converts it for the DID.
    /// </summary>
    public List<WriteParametersResponse> Write(string code, double value) =>
        Truck.Program.Stream<WriteParametersResponse>("ProductService", "WriteParameters", new WriteParametersRequest
        {
            Header = Truck.Header, PartnerIdentifier = "tester",
            WriteParameterInputs = { new WriteParameterInput { ParameterIdentifier = new ParameterIdentifier { Code = code }, NodeIdentifier = Unit, Value = new Value { Double = new DoubleValue { Value = value } } } },
        });

    public void Dispose() => Truck.Dispose();
}

/// <summary>
/// Reading and writing use separate vehicles, so a write cannot change the bytes the reading tests
/// compare against vehicle.json.
/// </summary>
public class ReadingTruck() : ConnectedTruck("127.0.20.11", "127.0.20.200");

public class WritingTruck() : ConnectedTruck("127.0.20.12", "127.0.20.201");

/// <summary>
/// The collection is defined with DisableParallelization, so its classes run one at a time.
/// </summary>
[Collection(nameof(ParameterReadJobTests))]
public class ParameterReadJobTests(ReadingTruck fixture) : IClassFixture<ReadingTruck>
{
    private readonly ConnectedTruck truck = fixture.Connect();

    [Fact]
    public void ListParameters_GivesBothParameters_ComputedFromTheUnitsBytesByTheMetadata()
    {
        var values = truck.List("ROAD_SPEED_LIMIT", "WORK_LIGHT");

        var speed = Truck.Vehicle("uds", "dids", "4110");
        // DID 4110 is a big-endian uint16 times 0.5, e.g. bytes 00 50 give 80 * 0.5 = 40.
        Assert.Equal((speed[0] << 8 | speed[1]) * 0.5, values["ROAD_SPEED_LIMIT"].Double.Value);
        Assert.Equal(Truck.Vehicle("uds", "dids", "4120")[0], values["WORK_LIGHT"].Byte.Value);
    }

    [Fact]
    public void ListParameters_OfAParameterTheMetadataDoesNotHold_AnswersItsReadoutError()
    {
        var request = new ListParametersRequest { Header = truck.Truck.Header };
        request.ReadParameterInputs.Add(new ReadParameterInput { ParameterIdentifier = new ParameterIdentifier { Code = "NO_SUCH_PARAMETER" }, NodeIdentifiers = { ConnectedTruck.Unit } });

        var readout = truck.Truck.Program.Stream<ListParametersResponse>("ProductService", "ListParameters", request).Single(r => r.ParameterReadout != null).ParameterReadout;

        // An unknown parameter does not end the stream. Its error 30004 sits in the readout's
        // single value.
        Assert.Equal(30004, Assert.Single(readout.ValueList).ReadoutError.Code);
    }

    [Fact]
    public void ExecuteRoutine_GivesTheRoutinesResultFromTheUnit()
    {
        // Duplex ends the exchange on progress 100 or on the first error.
        var responses = truck.Truck.Program.Duplex<ExecuteRoutineResponse>("ProductService", "ExecuteRoutine", Routine("BRAKE_TEST"), r => r.Progress == 100 || r.Error != null);

        // The unit's status record: implementation method, execution status, then the result (uint16).
        var record = Truck.Vehicle("uds", "routines", "0301");
        var result = responses.Single(r => r.Result?.Output != null).Result;
        // The result is the high byte record[2] and the low byte record[3], e.g. 01 2C gives 300.
        // record[1] is the execution status.
        Assert.Equal((uint)(record[2] << 8 | record[3]), result.Output.Ushort.Value);
        Assert.Equal((uint)record[1], result.StatusByte);
    }

    [Fact]
    public void ExecuteRoutine_OfARoutineTheMetadataDoesNotHold_AnswersRoutineNotFound()
    {
        var responses = truck.Truck.Program.Duplex<ExecuteRoutineResponse>("ProductService", "ExecuteRoutine", Routine("NO_SUCH_ROUTINE"), r => r.Progress == 100 || r.Error != null);

        Assert.Equal(30021, responses.Last().Error.Code);
    }

    private ExecuteRoutineRequest Routine(string code) => new()
    {
        Header = truck.Truck.Header,
        Input = new RoutineInput { Iso14229 = new Iso14229RoutineInput { Doid = code, PartnerIdentifier = "tester", Node = new Node { Iso14229 = new Iso14229Node { NodeIdentifier = ConnectedTruck.Unit.Iso14229 } } } },
    };
}

[Collection(nameof(ParameterReadJobTests))]
public class ParameterWriteJobTests(WritingTruck fixture) : IClassFixture<WritingTruck>
{
    private readonly ConnectedTruck truck = fixture.Connect();

    [Fact]
    public void WriteParameters_UnlocksTheUnitWithTheBackendsKey_AndTheValueIsReadBack()
    {
        // At the 0.5 scale, 90 is written as raw 180 (0x00B4).
        var written = truck.Write("ROAD_SPEED_LIMIT", 90);

        Assert.All(written, r => Assert.True(r.Error == null && r.WriteParameterError == null));
        Assert.Equal(90, truck.List("ROAD_SPEED_LIMIT")["ROAD_SPEED_LIMIT"].Double.Value);
    }

    [Fact]
    public void ControlParameters_AnswersTheUnitsValueUnderShortTermAdjustment()
    {
        Assert.Equal(75u, Control(75).Single(r => r.ControlParameterReadout != null).ControlParameterReadout.CurrentValue.Byte.Value);
    }

    [Fact]
    public void MonitorParameters_StreamsTheValue_AndAChangeOnTheUnitShowsUp()
    {
        var request = new MonitorParametersRequest
        {
            Header = truck.Truck.Header, PartnerIdentifier = "tester", MonitorInterval = Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan(TimeSpan.FromSeconds(2)),
            MonitorParameterInputs = { new MonitorParameterInput { Node = new Node { Iso14229 = new Iso14229Node { NodeIdentifier = ConnectedTruck.Unit.Iso14229 } }, ParameterIdentifiers = { new ParameterIdentifier { Code = "WORK_LIGHT" } } } },
        };
        uint? first = null;

        var readouts = truck.Truck.Program.Duplex<ListParametersResponse>("ProductService", "MonitorParameters", request, r =>
        {
            if (r.Error != null) return true;
            if (r.ParameterReadout == null) return false;
            var value = r.ParameterReadout.ValueList[0].Value.Byte.Value;
            // The value is changed on the unit right after a readout, between two (one job at a time on the unit).
            if (first == null) Task.Run(() => Control((value + 10) % 100));
            first ??= value;
            // Returning true stops the stream as soon as the changed value is read.
            return value == (first + 10) % 100;
        });

        // If the stream ended on an error, the message lists every readout.
        Assert.True(readouts.Last().ParameterReadout != null, string.Join("\n", readouts));
        Assert.Equal((first + 10) % 100, readouts.Last().ParameterReadout.ValueList[0].Value.Byte.Value);
    }

    private List<ControlParametersResponse> Control(uint value) =>
        truck.Truck.Program.Stream<ControlParametersResponse>("ProductService", "ControlParameters", new ControlParametersRequest
        {
            Header = truck.Truck.Header, PartnerIdentifier = "tester",
            ControlParameterInputs =
            {
                new ControlParameterInput
                {
                    ParameterIdentifier = new ParameterIdentifier { Code = "WORK_LIGHT" }, NodeIdentifier = ConnectedTruck.Unit,
                    ControlAction = { ControlAction.ShortTermAdjustment }, Value = new Value { Byte = new ByteValue { Value = value } },
                },
            },
        });
}

[Collection(nameof(ParameterReadJobTests))]
public class SecurityAccessJobTests
{
    [Fact]
    public void WriteParameters_WhereTheUnitRefusesTheSecurityAccess_AnswersTheWriteErrorAndKeepsTheValue()
    {
        // The unit knows security access 0x17 for DID 4110 only, so it refuses the metadata's 0x15.
        var vehicle = Path.Combine(Directory.CreateTempSubdirectory("vehicle-").FullName, "vehicle.json");
        // Replace only takes effect if the text matches vehicle.json exactly; otherwise the unit
        // would still know 0x15.
        File.WriteAllText(vehicle, File.ReadAllText(Path.Combine(RunningProcess.SolutionFolder, "stubs", "Vocom2Adapter", "vehicle.json"))
            .Replace("\"securedDids\": { \"4110\": \"15\" }", "\"securedDids\": { \"4110\": \"17\" }"));
        // The altered vehicle gets its own addresses and is disposed when the test ends, so the
        // shared fixtures keep the original vehicle.
        using var truck = new ConnectedTruck("127.0.20.13", "127.0.20.202", "--vehicle", vehicle).Connect();
        var before = truck.List("ROAD_SPEED_LIMIT")["ROAD_SPEED_LIMIT"].Double.Value;

        // The refusal comes as a WriteParameterError, not as the stream's error.
        var error = truck.Write("ROAD_SPEED_LIMIT", before + 10).Single(r => r.WriteParameterError != null).WriteParameterError;

        Assert.Equal(("ROAD_SPEED_LIMIT", 30006), (error.ParameterIdentifier.Code, error.Error.Code));
        // The refused write must leave the unit's value unchanged.
        Assert.Equal(before, truck.List("ROAD_SPEED_LIMIT")["ROAD_SPEED_LIMIT"].Double.Value);
    }
}

public class NotConnectedJobTests
{
    [Fact]
    public void ExecuteRoutine_AndListFaults_WithoutAConnection_AnswerNotConnected()
    {
        using var program = ProgramRun.Start();
        // No Connect is made for this address, so both jobs answer 30002.
        var header = new Header { Adapter = new Adapter { Vocom2Adapter = new Vocom2Adapter { IpAddress = "127.0.20.14" } } };

        var routine = program.Duplex<ExecuteRoutineResponse>("ProductService", "ExecuteRoutine", new ExecuteRoutineRequest { Header = header }, r => r.Error != null);
        var faults = program.Stream<ListFaultsResponse>("ProductService", "ListFaults", new ListFaultsRequest { Header = header });

        Assert.Equal((30002, 30002), (routine.Last().Error.Code, faults.Last().Error.Code));
    }
}

/// <summary>The parameter jobs' trucks run after the other tests, one class at a time, to keep the machine's load low.</summary>
[CollectionDefinition(nameof(ParameterReadJobTests), DisableParallelization = true)]
public class ParameterJobCollection;

using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Value;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using Xunit;

namespace Tests.DorderaProdComTypes;

public class ConverterTests
{
    // The settings of the server's serializer (camelCase names, enums as strings), through which
    // the message bus payloads pass.
    private static readonly JsonSerializerSettings Settings = new()
    {
        ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false } },
        Converters = [new StringEnumConverter()],
        NullValueHandling = NullValueHandling.Ignore,
    };

    private static T RoundTrip<T>(object value, JsonConverter converter)
    {
        var json = JsonConvert.SerializeObject(value, Settings);
        // Only the read settings carry the converter, so it is exercised for reading alone; the
        // write uses the plain settings.
        var readSettings = new JsonSerializerSettings { ContractResolver = Settings.ContractResolver, Converters = [new StringEnumConverter(), converter] };
        return JsonConvert.DeserializeObject<T>(json, readSettings)!;
    }

    [Fact]
    public void PrepareOfflineRequest_ReadsEachPackageRequestKind()
    {
        // The type names differ in case, so matching "operation" to Operation shows the type is
        // compared ignoring case.
        const string json = """
        {
          "chassisIdentifier": { "series": "A", "number": "123456" },
          "packageRequests": [
            { "type": "Fault", "displayText": "faults" },
            { "type": "operation", "displayText": "op" },
            { "type": "Vswd", "displayText": "sw", "requestedNodeIdentifierList": [ { "sourceAddress": 0 }, { "nodeName": { "family": 1, "type": 2, "position": 0 } } ] }
          ]
        }
        """;

        // No camelCase resolver is used here; Newtonsoft matches property names ignoring case by
        // default.
        var request = JsonConvert.DeserializeObject<IPrepareOfflineRequest>(json, new JsonSerializerSettings { Converters = [new PrepareOfflineRequestConverter()] })!;

        Assert.Equal("123456", request.ChassisIdentifier.Number);
        Assert.IsType<FaultPackageRequest>(request.PackageRequests[0]);
        Assert.Equal(PackageRequestType.Operation, Assert.IsType<OperationPackageRequest>(request.PackageRequests[1]).Type);
        var vswd = Assert.IsType<VswdPackageRequest>(request.PackageRequests[2]);
        // A source address of 0 still gives J1939, so the presence of the key decides the class,
        // not its value.
        Assert.Equal(0, Assert.IsType<J1939NodeIdentifier>(vswd.RequestedNodeIdentifierList![0]).SourceAddress);
        Assert.Equal(2, Assert.IsType<Iso14229NodeIdentifier>(vswd.RequestedNodeIdentifierList[1]).NodeName!.Type);
    }

    [Fact]
    public void Node_RoundTripsToItsProtocolClass()
    {
        var node = new J1939Node
        {
            NodeIdentifier = new J1939NodeIdentifier { SourceAddress = 0x21 },
            PartNumber = "P1",
            ConnectionInformation = new J1939ConnectionSpeed { Channel = 1, Speed = 500000 },
        };

        var read = RoundTrip<INode>(node, new NodeConverter());

        var j1939 = Assert.IsType<J1939Node>(read);
        Assert.Equal(node, j1939);
        // The input never sets CommunicationProtocol, so it must follow from the connection class.
        Assert.Equal(CommunicationProtocol.J1939, j1939.ConnectionInformation!.CommunicationProtocol);
    }

    [Fact]
    public void Value_RoundTripsByItsType_AndUnknownTypeThrows()
    {
        var value = new StructValue
        {
            ValueMap = new Dictionary<string, IValue>
            {
                ["speed"] = new FloatValue { Value = 1.5f, Unit = "km/h" },
                ["gear"] = new ByteValue { Value = 3 },
            },
        };

        var read = Assert.IsType<StructValue>(RoundTrip<IValue>(value, new ValueConverter()));

        Assert.Equal(1.5f, Assert.IsType<FloatValue>(read.ValueMap!["speed"]).Value);
        Assert.Equal("km/h", ((FloatValue)read.ValueMap["speed"]).Unit);
        Assert.Equal((byte)3, Assert.IsType<ByteValue>(read.ValueMap["gear"]).Value);
        // A type name the converter does not recognise, here "byte", throws
        // ArgumentOutOfRangeException.
        Assert.Throws<ArgumentOutOfRangeException>(() =>
            JsonConvert.DeserializeObject<IValue>("""{ "type": "byte", "value": 1 }""", new ValueConverter()));
    }

    [Fact]
    public void Fault_RoundTripsToItsProtocolClass_WithFreezeFrame()
    {
        var fault = new J1587Fault
        {
            NodeIdentifier = new J1587NodeIdentifier { Mid = 128 },
            Identifier = new J1587FaultIdentifier { Identifier = 91, FailureModeIdentifier = 3, Type = J1587FaultType.Pid },
            StatusByte = new FaultStatusByte { RawValue = 9, TestFailed = true, ConfirmedDtc = true },
            FreezeFrame = new J1587FaultFreezeFrame
            {
                TimeHeader = [0, 10],
                Data =
                [
                    new J1587FaultFreezeFrameData
                    {
                        // The parameter identifier is held through its interface, so it must come
                        // back as PidParameterIdentifier.
                        ParameterIdentifier = new PidParameterIdentifier { Number = 84 },
                        Values = [new J1587FaultFreezeFrameValue { Value = new UShortValue { Value = 70 }, IsValid = true }],
                    },
                ],
            },
        };

        var read = RoundTrip<IFault>(fault, new FaultConverter());

        var j1587 = Assert.IsType<J1587Fault>(read);
        // The protocol must come from the fault class, because it is not set on the input.
        Assert.Equal(CommunicationProtocol.J1587, j1587.CommunicationProtocol);
        Assert.Equal(fault.Identifier, j1587.Identifier);
        Assert.Equal(fault.StatusByte, j1587.StatusByte);
        var data = Assert.Single(j1587.FreezeFrame.Data);
        Assert.IsType<PidParameterIdentifier>(data.ParameterIdentifier);
        Assert.Equal((ushort)70, Assert.IsType<UShortValue>(Assert.Single(data.Values).Value).Value);
    }
}

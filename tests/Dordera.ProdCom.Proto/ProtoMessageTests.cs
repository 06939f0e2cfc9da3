using Dordera.ProdCom.Proto;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Xunit;

namespace Tests.Dordera;

public class ProtoMessageTests
{
    /// <summary>
    /// Each row holds a service name plus a request and a response that must belong to one method
    /// of that service.
    /// </summary>
    public static IEnumerable<object[]> RequestsAndResponses()
    {
        var header = new Header { Adapter = new Adapter { Vocom2Adapter = new Vocom2Adapter { IpAddress = "10.0.0.5", Type = Vocom2Type.Dongle } }, Token = "t" };
        var nodeIdentifier = new NodeIdentifier { Iso14229 = new Iso14229NodeIdentifier { NodeName = new NodeName { Family = 1, Type = 2, Position = 3 }, SourceAddress = 0x40 } };
        // The Data entry exercises a map field in every row that reuses this error.
        var error = new ProdComError { Code = 7, Message = "failed", Data = { ["ErrorCode"] = "7" } };

        yield return new object[]
        {
            "ProductService",
            new ListFaultsRequest { Header = header, NodeIdentifiers = { nodeIdentifier }, FaultReadoutTypes = { FaultReadoutType.IncludeActive }, Snapshot = true },
            new ListFaultsResponse
            {
                Progress = 50,
                FaultsReadout = new FaultsReadout
                {
                    Fault = new Fault
                    {
                        NodeIdentifier = nodeIdentifier,
                        Iso14229FaultIdentifier = new Iso14229FaultIdentifier { DiagnosticObjectIdentifier = "D1", FailureTypeByte = 0x13 },
                        TorronixFaultStatus = TorronixFaultStatus.InactiveHealed,
                        Iso14229FaultSnapshot = new Iso14229FaultSnapshot
                        {
                            Snapshots = { new Iso14229FaultSnapshotData { ParameterIdentifier = new ParameterIdentifier { Code = "P1" }, Value = new Value { Struct = new StructValue { ValueMap = { ["a"] = new Value { Integer = new IntegerValue { Value = -4, Unit = "V" } } } } } } },
                        },
                    },
                    ReadoutError = error,
                },
            },
        };
        yield return new object[] { "AdapterLocateService", new GetDeviceRequest { IpAddress = "10.0.0.5" }, new GetDeviceResponse { Response = new Vocom2Info { SerialNumber = "123", AuthenticationMethod = AuthenticationMethod.Ssl } } };
        yield return new object[] { "FidoService", new DownloadFilesRequest { FileIdentifiers = { new FileInformation { FileIdentifier = "f", DestinationName = "d" } } }, new ProgressResponse { Progress = 100, Error = error } };
        // 1L << 40 does not fit in 32 bits, so this exercises the full 64-bit field.
        yield return new object[] { "DiskManagerService", new GetRemovableDisksRequest(), new GetRemovableDisksResponse { DiskInformations = { new DiskInformation { Name = "usb", FileSystem = "vfat", AvailableFreeSpace = 1L << 40 } } } };
        yield return new object[] { "DeviceManagerService", new StartProcessRequest { Header = header, Process = Process.FidoSvc, Args = { "-x" } }, new StartProcessResponse { ProcessStarted = true } };
        yield return new object[]
        {
            "PackageManagerService",
            new PrepareOfflineRequest { Header = header, Inputs = { new PrepareOfflineInput { ChassisIdentifier = new ChassisIdentifier { Series = "A", Number = "1" }, PackageRequests = { new PackageRequest { Vswd = new VswdPackageRequest { Operation = new Operation { Type = global::Dordera.ProdCom.Proto.Action.Campaign } } } } } } },
            new PrepareOfflineProgress { Id = "p", State = PackageState.Cached, DisplayTexts = { "x" }, Error = error },
        };
        yield return new object[] { "MessageBusService", new Message { Id = "1", ServiceId = "devices", Type = "start", Payload = "{}" }, new Message { Id = "1", Error = error } };
    }

    [Theory]
    [MemberData(nameof(RequestsAndResponses))]
    public void RequestAndResponseOfEachServiceSurviveTheWire(string service, IMessage request, IMessage response)
    {
        // Without this check a row could pair messages from different methods and still pass the
        // wire check.
        Assert.Contains(ServicesReflection.Descriptor.FindTypeByName<ServiceDescriptor>(service).Methods,
            m => m.InputType == request.Descriptor && m.OutputType == response.Descriptor);

        foreach (var message in new[] { request, response })
        {
            // Each message is parsed back through its own descriptor's parser, and Assert.Equal
            // then compares the messages field by field.
            var parsed = message.Descriptor.Parser.ParseFrom(message.ToByteArray());
            Assert.Equal(message, parsed);
        }
    }

    [Fact]
    public void EveryMessageClassOwnsTheDescriptorAtItsIndex()
    {
        // Walks the import graph from the services file, skipping the google packages; the set
        // stops shared imports from being visited twice.
        var files = new HashSet<FileDescriptor>();
        void Add(FileDescriptor file)
        {
            if (!file.Package.StartsWith("google", StringComparison.Ordinal) && files.Add(file))
                foreach (var dependency in file.Dependencies) Add(dependency);
        }
        Add(ServicesReflection.Descriptor);
        var messages = files.SelectMany(f => f.MessageTypes).ToList();

        // Adding or removing a proto file outside the google packages changes this count.
        Assert.Equal(17, files.Count());
        Assert.All(messages, md =>
        {
            // Each generated message class needs a parameterless constructor.
            var instance = (IMessage)Activator.CreateInstance(md.ClrType)!;
            // Assert.Same requires the very descriptor instance, not merely an equal one.
            Assert.Same(md, instance.Descriptor);
            // Each accessor looks its property up by the name in the type table, so a name that
            // does not match the class throws here.
            Assert.All(md.Fields.InDeclarationOrder(), field => Assert.NotNull(field.Accessor));
        });
    }
}

/*
 * Exercises the facade MapperService in both directions for each ProductService job. ProdCom model
 * inputs such as headers, adapters, node, parameter, fault, routine and file identifiers are
 * mapped to core value objects, and core result records are mapped back to ProdCom responses. Each
 * test checks only the fields it asserts, and its Assert.IsType and Assert.IsAssignableFrom casts
 * also pin which type each mapping yields. Several mappings cross protocol names, with ProdCom
 * Iso14229 types becoming core Iso15765 types and the other way round.
 */
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Services.ProductService;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Facade.Domain;
using ElvaRo.Facade.Extensions;
using ElvaRo.Facade.Services;
using Xunit;
using CoreVo = ElvaRo.Core.ValueObjects;
using FacadeValue = Dordera.ProdCom.Types.Model.Value;

namespace Tests.Facade;

/// <summary>
/// The facade's mapping of each ProductService input to the core and of each core result back,
/// one test a job.
/// </summary>
public class FacadeMappingTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own mapper and no
    /// mapping state carries from one test to the next.
    /// </summary>
    private readonly MapperService mapper = new();

    [Fact]
    public void Connection_HeaderAndAdapterGoIn_StatusAndProgressComeBack()
    {
        // Of the header, only SessionId is checked after mapping, and of the adapter only
        // IpAddress; the serial number and language are set but not asserted.
        var header = new Header
        {
            Adapter = new Vocom2Adapter { SerialNumber = "V2-1", IpAddress = "adapter.local" },
            SessionId = "s1",
            UserLanguage = "en"
        };

        var coreHeader = mapper.Map<CoreVo.ProdComAggregate.IHeader>(header);
        // The adapter is mapped on its own, apart from the header, and the result must be a core
        // Vocom2 adapter.
        var coreAdapter = mapper.Map<CoreVo.AdapterAggregate.IAdapter>(header.Adapter);

        Assert.Equal("s1", coreHeader.SessionId);
        Assert.Equal("adapter.local", Assert.IsAssignableFrom<CoreVo.AdapterAggregate.Vocom2.IVocom2Adapter>(coreAdapter).IpAddress);
        // The three-type-argument Map combines a speed and a mode into one core connection
        // information; an ISO 14229 speed with a TorronixGroup mode must yield ISO 15765 CAN
        // information.
        var connectionInformation = mapper.Map<IConnectionSpeed, IConnectionMode, CoreVo.ArchitectureAggregate.IConnectionInformation>(
            new Iso14229ConnectionSpeed { CanIdList = [0x18DA00F1], Channel = 1, Speed = 500000 }, new TorronixGroupConnectionMode());
        var canInformation = Assert.IsAssignableFrom<CoreVo.ArchitectureAggregate.IIso15765CanConnectionInformation>(connectionInformation);
        // Comparing tuples checks the speed and the single CAN id in one assertion, with the
        // expected values written as unsigned.
        Assert.Equal((500000u, 0x18DA00F1u), (canInformation.Speed, Assert.Single(canInformation.CanIds)));
        Assert.IsAssignableFrom<CoreVo.ArchitectureAggregate.ITorronixGroupConnectionMode>(canInformation.ConnectionMode);

        // A connect result's Progress of 40 is carried into the generic IResponse as an unsigned
        // value.
        Assert.Equal(40u, mapper.Map<IResponse>(new ConnectResult { Progress = 40 }).Progress);
        Assert.Equal(ConnectionStatus.Disconnected,
            mapper.Map<IMonitorConnectionResponse>(new MonitorConnectionResult(CoreVo.ProdComAggregate.ConnectionStatus.Disconnected))
                .MonitorConnectionReadout!.ConnectionStatus);
        // Disconnected maps by name, but core Connecting is expected to surface as the facade
        // Reconnecting status.
        Assert.Equal(ConnectionStatus.Reconnecting,
            mapper.Map<IMonitorConnectionResponse>(new MonitorConnectionResult(CoreVo.ProdComAggregate.ConnectionStatus.Connecting))
                .MonitorConnectionReadout!.ConnectionStatus);
    }

    [Fact]
    public void IdentifyProduct_ProductInformationBecomesTheReadout()
    {
        // The core product information carries one inconsistency, from a SOVD unit with J1939 node
        // id 0x27, whose own identifier has a VIN different from the product's.
        var result = new IdentifyProductResult
        {
            Progress = 100,
            ProductInformation = new CoreVo.ProductAggregate.ProductInformation(new CoreVo.NodeAggregate.ChassisIdentifier("A", "123456"), "VIN1", "Make", "",
                CoreVo.ProductAggregate.ProductType.Standalone,
                [new CoreVo.ProductAggregate.InconsistentProductInformation(new CoreVo.ArchitectureAggregate.SovdProtocol(), new CoreVo.NodeAggregate.J1939NodeId(0x27),
                    new CoreVo.NodeAggregate.ProductIdentifier { Vin = "VIN2", Make = "Make" })])
        };

        var readout = mapper.Map<IIdentifyProductResponse>(result).IdentifyProductReadout!;

        Assert.Equal("VIN1", readout.Vin);
        // The number part of the chassis identifier, its second constructor argument, is what the
        // readout exposes as Number.
        Assert.Equal("123456", readout.ChassisIdentifier.Number);
        // A unit that disagrees is reported with its own identity.
        Assert.Equal("VIN2", Assert.Single(readout.Inconsistencies!).ProductIdentifier.Vin);
    }

    [Fact]
    public void ListNodes_NodeNameGoesIn_NodeAndProgressComeBack()
    {
        // A ProdCom ISO 14229 identifier that carries only a node name, with no source address.
        var identifier = new Iso14229NodeIdentifier { NodeName = new NodeName { Family = 1, Type = 2, Position = 3 } };

        var coreIds = mapper.Map<IReadOnlyList<CoreVo.NodeAggregate.INodeId>>(new INodeIdentifier[] { identifier });
        // The ISO 14229 identifier becomes a core node name, with family, type and position
        // unchanged, checked together as one tuple.
        var coreName = Assert.IsAssignableFrom<CoreVo.NodeAggregate.INodeName>(Assert.Single(coreIds));
        Assert.Equal((1, 2, 3), (coreName.Family, coreName.Type, coreName.Position));

        var node = new CoreVo.NodeAggregate.Iso15765CanNode
        {
            Id = new CoreVo.NodeAggregate.NodeName { Family = 1, Type = 2, Position = 3 },
            MainSoftware = new CoreVo.NodeAggregate.Software { PartNumber = "2345" }
        };
        var response = mapper.Map<INodeResponse>(new ListNodesResult { Progress = 50, Node = node });

        // A core ISO 15765 CAN node comes back as the facade Iso14229Node, and its string part
        // number "2345" is expected as the integer 2345.
        var facadeNode = Assert.IsType<Iso14229Node>(response.Node);
        Assert.Equal(50u, response.Progress);
        Assert.Equal(3, facadeNode.NodeIdentifier.NodeName!.Position);
        Assert.Equal(2345, facadeNode.MainSoftware!.PartNumber);
        // A list-nodes result without a node, such as a progress-only update, maps to a response
        // whose Node is null.
        Assert.Null(mapper.Map<INodeResponse>(new ListNodesResult { Progress = 70 }).Node);
    }

    [Fact]
    public void Parameters_InputsGroupPerNode_ReadoutsAndErrorsComeBack()
    {
        var node = new Iso14229NodeIdentifier { NodeName = new NodeName { Family = 1, Type = 2, Position = 3 } };
        // One read group holding one parameter type, one parameter identifier and one group id,
        // which the mapper is expected to turn into filters.
        var group = new ReadParameterInputGroup
        {
            NodeIdentifier = node,
            ReadParameterTypes = [ReadParameterType.Transferable],
            ParameterIdentifiers = [new CodeParameterIdentifier { Code = "D1" }],
            GroupIds = ["G1"]
        };

        // The group yields exactly one core list input whose filters come in a fixed order: policy
        // flags at index 0, parameter id at 1 and group id at 2, so reordering the mapping breaks
        // these index-based checks. Transferable becomes the TransferAtReplaceEcu policy flag.
        var input = Assert.Single(mapper.Map<IReadOnlyList<CoreVo.ParameterAggregate.IListParameterInput>>(new IReadParameterInputGroup[] { group }));
        Assert.IsAssignableFrom<CoreVo.NodeAggregate.INodeName>(input.NodeId);
        Assert.Equal(CoreVo.ParameterAggregate.PolicyFlags.TransferAtReplaceEcu,
            Assert.IsAssignableFrom<CoreVo.ParameterAggregate.IPolicyFlagsFilter>(input.ParameterFilters![0]).PolicyFlags);
        Assert.Equal("D1", Assert.IsAssignableFrom<CoreVo.ParameterAggregate.IDoid>(
            Assert.IsAssignableFrom<CoreVo.ParameterAggregate.IParameterIdFilter>(input.ParameterFilters[1]).ParameterId).Code);
        Assert.Equal("G1", Assert.IsAssignableFrom<CoreVo.ParameterAggregate.IGroupIdFilter>(input.ParameterFilters[2]).GroupId);

        // ArrayExtensions.Group gathers write inputs by node; both inputs share one node, so they
        // are expected to form one group, which is mapped and checked further down.
        var written = ArrayExtensions.Group(
        [
            new WriteParameterInput { NodeIdentifier = node, ParameterIdentifier = new CodeParameterIdentifier { Code = "D1" }, Value = new FacadeValue.IntegerValue { Value = 7 } },
            new WriteParameterInput { NodeIdentifier = node, ParameterIdentifier = new CodeParameterIdentifier { Code = "D2" }, Value = new FacadeValue.IntegerValue { Value = 8 } }
        ]);
        // Control inputs map one to one and carry their control action across by matching name.
        var control = Assert.Single(mapper.Map<IReadOnlyList<CoreVo.ParameterAggregate.IControlParameterInput>>(new IControlParameterInput[]
        {
            new ControlParameterInput { NodeIdentifier = node, ParameterIdentifier = new CodeParameterIdentifier { Code = "IO1" }, Value = new FacadeValue.IntegerValue { Value = 1 }, ControlAction = ControlAction.ShortTermAdjustment }
        }));
        Assert.Equal(CoreVo.ParameterAggregate.ControlAction.ShortTermAdjustment, control.ControlAction);

        // A monitor input names a whole node rather than an identifier, and the mapper takes that
        // node's identifier as the core node id.
        var monitor = Assert.Single(mapper.Map<IReadOnlyList<CoreVo.ParameterAggregate.IMonitorParameterInput>>(new IMonitorParameterInput[]
        {
            new MonitorParameterInput { Node = new Iso14229Node { NodeIdentifier = node }, ParameterIdentifiers = [new CodeParameterIdentifier { Code = "D1" }] }
        }));
        Assert.IsAssignableFrom<CoreVo.NodeAggregate.INodeName>(monitor.NodeId);
        Assert.Single(monitor.ParameterIds);

        // The grouped writes yield one core write input that holds both parameters, D1 and D2, as
        // two filter entries.
        var coreWrite = Assert.Single(mapper.Map<IReadOnlyList<CoreVo.ParameterAggregate.IWriteParameterInput>>(written));
        Assert.Equal(2, coreWrite.ParameterFilters!.Count);

        // A core parameter with a Doid and one value for one node becomes a readout whose
        // identifier is a code identifier and whose value list holds that node's value, 7.
        var readout = mapper.Map<IParameterResponse>(new ListParametersResult
        {
            Progress = 10,
            Parameter = new CoreVo.ParameterAggregate.Parameter
            {
                Id = new CoreVo.ParameterAggregate.Doid { Code = "D1" },
                ParameterValues =
                [
                    new CoreVo.ParameterAggregate.ListParameterOutput
                    {
                        NodeId = new CoreVo.NodeAggregate.NodeName { Family = 1, Type = 2, Position = 3 },
                        Value = new CoreVo.ValueAggregate.IntegerValue { Value = 7 }
                    }
                ]
            }
        }).ParameterReadout!;
        Assert.Equal("D1", Assert.IsAssignableFrom<ICodeParameterIdentifier>(readout.ParameterIdentifier).Code);
        Assert.Equal(7, Assert.IsAssignableFrom<FacadeValue.IIntegerValue>(Assert.Single(readout.ValueList).Value).Value);

        // A write result that carries an exception maps to a response whose write parameter error
        // is set.
        var failed = mapper.Map<IWriteParameterResponse>(new WriteParametersResult
        {
            ParameterId = new CoreVo.ParameterAggregate.Doid { Code = "D2" },
            Error = new ProdComException("rejected")
        });
        Assert.NotNull(failed.WriteParameterError!.Error);
    }

    [Fact]
    public void Faults_ReadoutTypeBecomesStatusFilter_FaultErrorComesBack()
    {
        // The readout type is a flags enum and each set flag maps to its Include counterpart, so
        // Active | Inactive gives IncludeActive | IncludeInactive.
        Assert.Equal(CoreVo.FaultAggregate.FaultStatusFilter.IncludeActive | CoreVo.FaultAggregate.FaultStatusFilter.IncludeInactive,
            mapper.Map<CoreVo.FaultAggregate.FaultStatusFilter>(FaultReadoutType.Active | FaultReadoutType.Inactive));
        // All does not map to a union of Include flags but to NoFilter.
        Assert.Equal(CoreVo.FaultAggregate.FaultStatusFilter.NoFilter, mapper.Map<CoreVo.FaultAggregate.FaultStatusFilter>(FaultReadoutType.All));

        // An ISO 14229 fault identifier becomes a core ISO 15765 identifier that keeps the same
        // failure type byte.
        var identifier = mapper.Map<IReadOnlyList<CoreVo.FaultAggregate.IFaultIdentifier>>(new IFaultIdentifier[]
        {
            new Iso14229FaultIdentifier { FailureComponentIdentifierDisplayValue = "P0101", FailureTypeByte = 0x11 }
        });
        Assert.Equal(0x11, Assert.IsAssignableFrom<CoreVo.FaultAggregate.Iso15765.IIso15765FaultIdentifier>(Assert.Single(identifier)).FailureTypeByte);
        // A J1939 SPN has up to 19 bits; 70000 does not fit in 16.
        var j1939 = mapper.Map<IReadOnlyList<CoreVo.FaultAggregate.IFaultIdentifier>>(new IFaultIdentifier[] { new J1939FaultIdentifier { SuspectParameterNumber = 70000 } });
        // The whole value 70000 must survive as the core identifier, so the mapping must not
        // narrow it to 16 bits.
        Assert.Equal(70000u, Assert.IsAssignableFrom<CoreVo.FaultAggregate.J1939.IJ1939FaultIdentifier>(Assert.Single(j1939)).Identifier);

        // A core ISO 15765 fault whose status byte has TestFailed set, built to check the way
        // back.
        var fault = mapper.Map<IFaultResponse>(new FaultResult
        {
            Fault = new CoreVo.FaultAggregate.Iso15765.Iso15765Fault
            {
                NodeId = new CoreVo.NodeAggregate.NodeName { Family = 1, Type = 2, Position = 3 },
                Identifier = new CoreVo.FaultAggregate.Iso15765.Iso15765FaultIdentifier("P0101", 0x11),
                FaultStatus = new CoreVo.FaultAggregate.Iso15765.Iso15765FaultStatus(CoreVo.FaultAggregate.Iso15765.Iso15765StatusByte.TestFailed)
            }
        }).FaultsReadout!.Fault;
        // TestFailed is expected to show as the Torronix Active status on the facade
        // Iso14229Fault.
        Assert.Equal(TorronixFaultStatus.Active, Assert.IsType<Iso14229Fault>(fault).TorronixFaultStatus);
        Assert.Equal(0x11, Assert.IsAssignableFrom<IIso14229FaultIdentifier>(fault.Identifier).FailureTypeByte);

        // When the result holds an error, the progress still comes across and the readout carries
        // that error.
        var response = mapper.Map<IFaultResponse>(new FaultResult { Progress = 30, Error = new ProdComException("lost") });
        Assert.Equal(30u, response.Progress);
        Assert.NotNull(response.FaultsReadout!.ReadoutError);
    }

    [Fact]
    public void ExecuteRoutine_PcmdAndValueGoIn_StatusByteAndValueComeBack()
    {
        // Routine PCMD types map between the two enums by matching name.
        Assert.Equal(CoreVo.RoutineAggregate.PcmdType.ExecuteTest,
            mapper.Map<CoreVo.RoutineAggregate.PcmdType>(global::Dordera.ProdCom.Types.Model.Routine.PcmdType.ExecuteTest));
        Assert.Equal(5, Assert.IsAssignableFrom<CoreVo.ValueAggregate.IIntegerValue>(
            mapper.Map<CoreVo.ValueAggregate.IValue>(new FacadeValue.IntegerValue { Value = 5 })).Value);

        // The routine result's ResponseCode 0x10 must come back as the StatusByte of a
        // RunRoutineResponse, and the core string value as a facade string value.
        var response = mapper.Map<IExecuteRoutineResponse>(new ExecuteRoutineResult
        {
            Progress = 100,
            ResponseCode = 0x10,
            Value = new CoreVo.ValueAggregate.StringValue { Value = "done" }
        });

        var routineResponse = Assert.IsType<RunRoutineResponse>(response);
        Assert.Equal((byte)0x10, routineResponse.StatusByte);
        Assert.Equal("done", Assert.IsAssignableFrom<FacadeValue.IStringValue>(routineResponse.Value).Value);
    }

    [Fact]
    public void WriteNode_FilesGoIn_ProgrammingResponsesComeBack()
    {
        // File information maps one to one and keeps the file identifier.
        var files = mapper.Map<IReadOnlyList<CoreVo.FileAggregate.IFileInformation>>(new global::Dordera.ProdCom.Types.Model.File.IFileInformation[]
        {
            new global::Dordera.ProdCom.Types.Model.File.FileInformation { FileIdentifier = "F1", DestinationName = "d.bin" }
        });
        Assert.Equal("F1", Assert.Single(files).FileIdentifier);

        // A ProdCom ISO 14229 programming package becomes a core ISO 15765 package.
        var writeNodeInput = mapper.Map<CoreVo.NodeAggregate.IWriteNodeInput>(new WriteNodeInput
        {
            NodeProgrammingPackage = new global::Dordera.ProdCom.Types.Model.Software.Iso14229NodeProgrammingPackage
            {
                Node = new Iso14229Node { NodeIdentifier = new Iso14229NodeIdentifier { NodeName = new NodeName { Family = 1, Type = 2, Position = 3 }, SourceAddress = 0x40 } },
                ContentReferenceList = ["C1"]
            }
        });
        var package = Assert.IsAssignableFrom<CoreVo.NodeAggregate.IIso15765NodeProgrammingPackage>(writeNodeInput.NodeProgrammingPackage);
        // The identifier's SourceAddress 0x40 becomes the core node's PhysicalAddress, as a
        // ushort.
        Assert.Equal((ushort)0x40, package.Node.PhysicalAddress);

        // An ISO 15765 write-node result comes back as an ISO 14229 response that keeps its
        // Progress of 60.
        Assert.Equal(60u, Assert.IsAssignableFrom<IIso14229WriteNodeResponse>(
            mapper.Map<IWriteNodeResponse>(new Iso15765WriteNodeResult { Progress = 60 })).Progress);

        // One core write input for MID 128 with two PIDs, 84 and 85, is built to check how
        // unpatched parameters come back.
        var j1587 = Assert.IsAssignableFrom<IJ1587WriteNodeResponse>(mapper.Map<IWriteNodeResponse>(new J1587WriteNodeResult
        {
            UnpatchedParameters =
            [
                new CoreVo.ParameterAggregate.WriteParameterInput
                {
                    NodeId = new CoreVo.NodeAggregate.Mid { Value = 128 },
                    ParameterFilters = new Dictionary<CoreVo.ParameterAggregate.IParameterId, CoreVo.ValueAggregate.IValue>
                    {
                        [new CoreVo.ParameterAggregate.Pid { Number = 84 }] = new CoreVo.ValueAggregate.IntegerValue { Value = 1 },
                        [new CoreVo.ParameterAggregate.Pid { Number = 85 }] = new CoreVo.ValueAggregate.IntegerValue { Value = 2 }
                    }
                }
            ]
        }));
        // The input is split per parameter: its two PID entries give two unpatched parameters,
        // each with its own J1587 identifier carrying MID 128.
        Assert.Equal(2, j1587.UnpatchedParameters!.Count);
        Assert.All(j1587.UnpatchedParameters, p => Assert.Equal(128, Assert.IsAssignableFrom<IJ1587NodeIdentifier>(p.NodeIdentifier).Mid));
    }

    [Fact]
    public void ResetAndBroadcast_ResetTypeGoesIn_ProgressComesBack()
    {
        // Node reset types map by matching name.
        Assert.Equal(CoreVo.NodeAggregate.NodeResetType.KeyOffOn, mapper.Map<CoreVo.NodeAggregate.NodeResetType>(NodeResetType.KeyOffOn));
        Assert.Equal(100u, mapper.Map<IResponse>(new ResetNodeResult { Progress = 100 }).Progress);
    }

    [Fact]
    public void LampsAndPowerState_ComeBack()
    {
        // The test expects the red stop lamp to read as active for lamps built from 0x01; the
        // other lamps are not checked.
        var lamps = mapper.Map<IListLampsResponse>(new ListLampsResult
        {
            Lamps = new CoreVo.FaultAggregate.Lamps(0x01)
        }).Lamps!;
        Assert.True(lamps.RedStopLamp.IsActive);

        // Product power state On maps to the facade vehicle power state On.
        Assert.Equal(VehiclePowerState.On, mapper.Map<IVehiclePowerStateResponse>(
            new ProductPowerStateResult { ProductPowerState = CoreVo.ProductAggregate.ProductPowerState.On }).VehiclePowerState);
    }

    [Fact]
    public void Sovd_UpdatePackagesAndCertificatesComeBack()
    {
        // A vehicle-update list result maps straight to the package info, with no wrapping
        // response, so only package fields such as the id are checked.
        var package = mapper.Map<global::Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.IUpdatePackageInfo>(new VehicleUpdateListResult
        {
            Progress = 20,
            UpdatePackage = new CoreVo.VehicleUpdateAggregate.UpdatePackage { UpdatePackageId = "U1", UpdateName = "Update", Origins = ["Proximity"] }
        });
        Assert.Equal("U1", package.UpdatePackageId);

        // A forced CSR result is read back through the generic IResponse and keeps its Progress of
        // 55.
        Assert.Equal(55u, mapper.Map<IResponse>(new ForceCsrResult { Progress = 55 }).Progress);
    }
}

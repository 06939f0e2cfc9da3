/*
 * Registers the AutoMapper maps that turn ApciPlusWrapper responses and domain records into Core
 * value objects and result types, all inside the profile constructor. The maps are grouped by
 * area: power state and connection, nodes, and then parameters, values, faults, downloads, traffic
 * and fault clearing. Simple shapes are mapped member by member, with destination members that
 * have no source explicitly ignored. Harder shapes go through ConvertUsing to converter members of
 * this partial class. Maps depend on each other: a member mapped from a nested source is resolved
 * by whichever registered map matches its source and destination types, so small maps for
 * protocols, ids, components and value records serve the larger response maps.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.Architecture;
using ElvaRo.ApciPlusWrapper.Commands.Fault;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Parameter;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.SharedKernel.Exceptions;
using ProdComOnline.Types;
using Dtc = ElvaRo.Core.ValueObjects.FaultAggregate.Dtc;
using MaximumResetTimes = ElvaRo.Core.ValueObjects.NodeAggregate.MaximumResetTimes;
using NodeName = ElvaRo.Core.ValueObjects.NodeAggregate.NodeName;

namespace ElvaRo.Core.ActorModel.Services.Mapper
{
    internal partial class ApciPlusWrapperToValueObjectProfile : Profile
    {
        /// <summary>
        /// All maps are built once, here, when the profile is constructed. Maps that are only
        /// reached through other maps, such as the protocol, component and value-record maps, must
        /// stay registered, or every larger map that depends on them fails at mapping time.
        /// </summary>
        public ApciPlusWrapperToValueObjectProfile()
        {
            #region IConnect
            // The Tea2Plus and Tea2 power-state responses are different source types, so each
            // needs its own converter even though both produce a ProductPowerStateResult.
            this.CreateMap<ITea2PlusVehiclePowerStateResponse, IProductPowerStateResult, ProductPowerStateResult>()
                .ConvertUsing(ConvertTea2PlusProductPowerStateResult);
            this.CreateMap<ITea2VehiclePowerStateResponse, IProductPowerStateResult, ProductPowerStateResult>()
                .ConvertUsing(ConvertTea2ProductPowerStateResult);

            // A whole architecture response goes through a converter, while the
            // IArchitectureResults map below fills a ConnectResult member by member from the
            // per-protocol result lists.
            this.CreateMap<IArchitectureResponse, IConnectResult, ConnectResult>().ConvertUsing(ConvertConnectResult);
            // Each protocol result list is mapped element by element through the matching
            // connection-information map further down. Progress, AllConnectionInformations and
            // Error are not set by this map.
            this.CreateMap<IArchitectureResults, IConnectResult, ConnectResult>()
                    .ForMember(dest => dest.Iso15765ConnectionInformations, opt => opt.MapFrom(src => src.Iso15765Results))
                    .ForMember(dest => dest.J1587ConnectionInformations, opt => opt.MapFrom(src => src.J1587Results))
                    .ForMember(dest => dest.J1939ConnectionInformations, opt => opt.MapFrom(src => src.J1939Results))
                    .ForMember(dest => dest.Iso13400ConnectionInformation, opt => opt.MapFrom(src => src.Iso13400Result))
                    .ForMember(dest => dest.Progress, opt => opt.Ignore())
                    .ForMember(dest => dest.AllConnectionInformations, opt => opt.Ignore())
                    .ForMember(dest => dest.Error, opt => opt.Ignore());

            // CanIds is taken from CanIdResults and flattened to plain identifiers by the
            // ICanIdResult-to-uint map below. Protocol goes through the Iso15765 protocol map. The
            // members that are left ignored are not carried by the source result.
            this.CreateMap<IIso15765Result, IIso15765ConnectionInformation, ValueObjects.ArchitectureAggregate.Iso15765CanConnectionInformation>()
                    .ForMember(dest => dest.CanIds, opt => opt.MapFrom(src => src.CanIdResults))
                    .ForMember(dest => dest.Name, opt => opt.Ignore())
                    .ForMember(dest => dest.ConnectionMode, opt => opt.Ignore())
                    .ForMember(dest => dest.IsDoipSupported, opt => opt.Ignore())
                    .ForMember(dest => dest.Protocol, opt => opt.MapFrom(src => src.Protocol))
                    .ForMember(dest => dest.InternetConnectivity, opt => opt.Ignore())
                    .ForMember(dest => dest.Iso13400ConnectionInformation, opt => opt.Ignore());

            // Each CAN id result contributes only its CanId number, so a list of results becomes a
            // list of uint values when it fills CanIds.
            CreateMap<ICanIdResult, uint>().ConvertUsing((src, dest, ctx) => src.CanId);

            // Only Protocol is named explicitly. The connection-mode, connectivity and high-speed
            // members are left unset, and any other members are matched by name.
            this.CreateMap<IJ1587Result, IJ1587ConnectionInformation, J1587ConnectionInformation>()
                .ForMember(dest => dest.ConnectionMode, opt => opt.Ignore())
                .ForMember(dest => dest.Protocol, opt => opt.MapFrom(src => src.Protocol))
                .ForMember(dest => dest.InternetConnectivity, opt => opt.Ignore())
                .ForMember(dest => dest.IsHighSpeedSupported, opt => opt.Ignore());

            // Like the J1587 map, this takes Protocol from the result. Name, ConnectionMode,
            // VendorConnectionInformation and InternetConnectivity are left unset.
            this.CreateMap<IJ1939Result, IJ1939ConnectionInformation, J1939ConnectionInformation>()
                .ForMember(dest => dest.Name, opt => opt.Ignore())
                .ForMember(dest => dest.ConnectionMode, opt => opt.Ignore())
                .ForMember(dest => dest.VendorConnectionInformation, opt => opt.Ignore())
                .ForMember(dest => dest.Protocol, opt => opt.MapFrom(src => src.Protocol))
                .ForMember(dest => dest.InternetConnectivity, opt => opt.Ignore());

            // Ethernet comes from the detected configuration through the
            // EthernetConfiguration-to-EthernetType converter. IpAddress is not filled here.
            this.CreateMap<IIso13400Result, IIso13400ConnectionInformation, Iso13400ConnectionInformation>()
                .ForMember(dest => dest.Ethernet, opt => opt.MapFrom(src => src.DetectedEthernetConfiguration))
                .ForMember(dest => dest.Protocol, opt => opt.MapFrom(src => src.Protocol))
                .ForMember(dest => dest.ConnectionMode, opt => opt.Ignore())
                .ForMember(dest => dest.InternetConnectivity, opt => opt.Ignore())
                .ForMember(dest => dest.IpAddress, opt => opt.Ignore());

            // These four protocol maps copy same-named members. They are what the Protocol members
            // of the connection-information maps resolve to when the source has the concrete
            // protocol interface type.
            this.CreateMap<ApciPlusWrapper.Domain.IIso15765Protocol, ValueObjects.ArchitectureAggregate.IIso15765Protocol, ValueObjects.ArchitectureAggregate.Iso15765Protocol>();
            this.CreateMap<ISaeJ1587Protocol, ValueObjects.ArchitectureAggregate.IJ1587Protocol, ValueObjects.ArchitectureAggregate.J1587Protocol>();
            this.CreateMap<ISaeJ1939Protocol, ValueObjects.ArchitectureAggregate.IJ1939Protocol, ValueObjects.ArchitectureAggregate.J1939Protocol>();
            this.CreateMap<ApciPlusWrapper.Domain.IIso13400Protocol, ValueObjects.ArchitectureAggregate.IIso13400Protocol, ValueObjects.ArchitectureAggregate.Iso13400Protocol>();

            // A protocol typed only as the base IProtocol interface cannot be matched by name, so
            // ConvertProtocol receives it and produces the Core protocol value.
            CreateMap<ApciPlusWrapper.Domain.IProtocol, ValueObjects.ArchitectureAggregate.IProtocol>().ConvertUsing(ConvertProtocol);

            // Used by the Ethernet member of the Iso13400 map above.
            CreateMap<EthernetConfiguration, EthernetType>().ConvertUsing(ConvertEthernetConfiguration);
            #endregion
            #region INode
            // A node response becomes a read-only list of node results. How the entries are built
            // is left entirely to ConvertToListNodesResults.
            this.CreateMap<INodeResponse, IReadOnlyList<IListNodesResult>, IReadOnlyList<ListNodesResult>>().ConvertUsing(ConvertToListNodesResults);

            // The base node and node-id interfaces each get a converter, because a base-typed
            // source must be turned into one concrete Core node or id type.
            CreateMap<ApciPlusWrapper.Domain.INode, ValueObjects.NodeAggregate.INode>().ConvertUsing(ConvertNode);

            CreateMap<ApciPlusWrapper.Domain.INodeId, ValueObjects.NodeAggregate.INodeId>().ConvertUsing(ConvertNodeId);

            // The hardware members come from HardwareComponents, through the registered converters;
            // the software members from SoftwareComponents and DataComponents, by module type.
            this.CreateMap<ITea2PlusNode, ValueObjects.NodeAggregate.IIso15765CanNode, ValueObjects.NodeAggregate.Iso15765CanNode>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.NodeName, opt => opt.MapFrom(src => src.NodeName))
                .ForMember(dest => dest.MaximumResetTimes, opt => opt.MapFrom(src => src.MaximumResetTimes))
                .ForMember(dest => dest.PhysicalAddress, opt => opt.MapFrom(src => src.Id.PhysicalAddress))
                .ForMember(dest => dest.MainSoftware, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.FirstOrDefault(x => x.ModuleType == Tea2PlusModuleType.MSW)))
                .ForMember(dest => dest.MainHardware, opt => opt.MapFrom(src => src.Identification.HardwareComponents))
                .ForMember(dest => dest.DataList, opt => opt.MapFrom(src => src.Identification.DataComponents.Where(x => x.ModuleType == Tea2PlusModuleType.Data)))
                .ForMember(dest => dest.SubHardwareList, opt => opt.MapFrom(src => src.Identification.HardwareComponents))
                .ForMember(dest => dest.ComplementarySoftwareList, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.Where(x => x.ModuleType == Tea2PlusModuleType.CSW)))
                .ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src.Identification))
                .ForMember(dest => dest.PrimaryBootloader, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.FirstOrDefault(x => x.ModuleType == Tea2PlusModuleType.PBL)))
                .ForMember(dest => dest.SecondaryBootloader, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.FirstOrDefault(x => x.ModuleType == Tea2PlusModuleType.SBL)))
                .ForMember(dest => dest.DataPatchList, opt => opt.MapFrom(src => src.Identification.DataComponents.Where(x => x.ModuleType == Tea2PlusModuleType.DataPatch)))
                .ForMember(dest => dest.IsDoipSupported, opt => opt.Ignore())
                .ForMember(dest => dest.IsDoipPresent, opt => opt.Ignore())
                .ForMember(dest => dest.ConnectionInformation, opt => opt.Ignore());
            // The Tea2Plus node map sets Id from the whole node, not from a member of it, so this
            // converter is the map that produces that Id.
            CreateMap<ITea2PlusNode, IIso15765NodeId>().ConvertUsing(ConvertTea2PlusNodeToIso15765NodeId);
            // Snapshot data and snapshot record numbers have separate converters. The
            // record-number map is there so snapshot members of that type can be mapped from
            // within other conversions.
            this.CreateMap<ITea2PlusSnapshotData, IIso15765FaultSnapshotData, Iso15765FaultSnapshotData>().ConvertUsing(ConvertTea2PlusSnapshotData);
            CreateMap<ApciPlusWrapper.Domain.SnapshotRecordNumber, ValueObjects.FaultAggregate.Iso15765.SnapshotRecordNumber>().ConvertUsing(ConvertSnapshotRecordNumber);

            // Core node names use Family, Type and Position, while the source uses NodeFamily,
            // NodeType and NodePosition, so each member is mapped by hand.
            this.CreateMap<ApciPlusWrapper.Domain.INodeName, ValueObjects.NodeAggregate.INodeName, NodeName>()
                .ForMember(dest => dest.Family, opt => opt.MapFrom(src => src.NodeFamily))
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.NodeType))
                .ForMember(dest => dest.Position, opt => opt.MapFrom(src => src.NodePosition));

            // Serves the Tea2Plus MainSoftware and bootloader members, which pick the first
            // component of a module type with FirstOrDefault.
            this.CreateMap<IApplicationComponent, ISoftware, Software>().ConvertUsing(ConvertApplicationComponentToSoftware);

            // A single hardware component maps member by member. The whole IHardwareComponents
            // container instead goes through ConvertMainHardware, and that is the map the Tea2Plus
            // MainHardware member reaches.
            this.CreateMap<IHardwareComponent, ValueObjects.NodeAggregate.IHardware, Hardware>();
            this.CreateMap<IHardwareComponents, ValueObjects.NodeAggregate.IHardware, Hardware>().ConvertUsing(ConvertMainHardware);

            // These container maps are picked by destination type. The same HardwareComponents
            // source yields one Hardware for MainHardware and a Hardware list, through
            // ConvertSubHardwareList, for SubHardwareList.
            this.CreateMap<IApplicationComponents, IReadOnlyList<ISoftware>, List<Software>>().ConvertUsing(ConvertSoftwareList);
            this.CreateMap<IHardwareComponents, IReadOnlyList<ValueObjects.NodeAggregate.IHardware>, List<Hardware>>().ConvertUsing(ConvertSubHardwareList);

            // Vin falls back to an empty string when the identification's Vin.Value is null. Make
            // is filled only when the hardware components report IsTea2Plus; otherwise it is
            // empty. ChassisIdentifier is built from ChassisId by the chassis converter below.
            this.CreateMap<ITea2PlusEcuIdentification, IProductIdentifier, ProductIdentifier>()
                .ForMember(dest => dest.Vin, opt => opt.MapFrom(src => src.Vin.Value ?? string.Empty))
                .ForMember(dest => dest.Make, opt => opt.MapFrom(src => src.HardwareComponents.IsTea2Plus ? TorronixMake : string.Empty))
                .ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src.ChassisId));

            this.CreateMap<IChassisIdentification, IChassisIdentifier, ChassisIdentifier>().ConvertUsing(ConvertChassisIdentifier);

            this.CreateMap<ApciPlusWrapper.Domain.IMaximumResetTimes, ValueObjects.NodeAggregate.IMaximumResetTimes, MaximumResetTimes>();

            // The Tea2 node id is reduced to its Mid, which is then mapped again through whatever
            // map fits its runtime type. For a byte, that is the byte-to-Mid map further down.
            this.CreateMap<ITea2NodeId, IMid, Mid>().ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<Mid>(src.Mid));
            // Builds the PhysicalAddressNodeId through the map on the next line and returns it as
            // an IIso15765NodeId. This compiles only because IPhysicalAddressNodeId converts
            // implicitly to that interface.
            CreateMap<ITea2PlusNodeId, IIso15765NodeId>().ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<IPhysicalAddressNodeId>(src));
            this.CreateMap<ITea2PlusNodeId, IPhysicalAddressNodeId, PhysicalAddressNodeId>();

            // Unlike the Tea2Plus node, the main hardware and product identifier are mapped from the
            // whole Identification, so the ITea2EcuIdentification maps decide their content; the
            // software, downloader and lists come from the components of their module type.
            this.CreateMap<ITea2Node, IJ1587Node, J1587Node>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Mid))
                .ForMember(dest => dest.Downloader, opt => opt.MapFrom(src => src.Identification.Components.FirstOrDefault(x => x.ModuleType == Tea2ModuleType.bootSw)))
                .ForMember(dest => dest.SubDataList, opt => opt.MapFrom(src => src.Identification.Components.Where(x => x.ModuleType == Tea2ModuleType.subDst)))
                .ForMember(dest => dest.SubSoftwareList, opt => opt.MapFrom(src => src.Identification.Components.Where(x => x.ModuleType == Tea2ModuleType.subSW)))
                .ForMember(dest => dest.SubComplementarySoftwareList, opt => opt.MapFrom(src => src.Identification.Components.Where(x => x.ModuleType == Tea2ModuleType.subCSW)))
                .ForMember(dest => dest.MainHardware, opt => opt.MapFrom(src => src.Identification))
                .ForMember(dest => dest.MainSoftware, opt => opt.MapFrom(src => src.Identification.Components.FirstOrDefault(x => x.ModuleType == Tea2ModuleType.MSW)))
                .ForMember(dest => dest.DataList, opt => opt.MapFrom(src => src.Identification.Components.Where(x => Tea2DataSetModuleTypeList.Contains(x.ModuleType))))
                .ForMember(dest => dest.SubHardwareList, opt => opt.MapFrom(src => src.Identification.Components.Where(x => x.ModuleType == Tea2ModuleType.subHW)))
                .ForMember(dest => dest.ComplementarySoftwareList, opt => opt.MapFrom(src => src.Identification.Components.Where(x => x.ModuleType == Tea2ModuleType.CSW)))
                .ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src.Identification))
                .ForMember(dest => dest.ConnectionInformation, opt => opt.Ignore());

            // Unlike the Tea2Plus identification map, this one copies Make from the source and
            // leaves ChassisIdentifier and Vin unset, so Tea2 product identifiers carry no VIN or
            // chassis data from this map.
            this.CreateMap<ITea2EcuIdentification, IProductIdentifier, ProductIdentifier>()
                .ForMember(dest => dest.Make, opt => opt.MapFrom(src => src.Make))
                .ForMember(dest => dest.ChassisIdentifier, opt => opt.Ignore())
                .ForMember(dest => dest.Vin, opt => opt.Ignore());

            // The byte itself becomes the Mid's Value; for example, the byte 128 yields a Mid
            // whose Value is 128.
            this.CreateMap<byte, IMid, Mid>().ForMember(dest => dest.Value, opt => opt.MapFrom(src => src));

            // A Tea2 component can become Software, Hardware (without a serial number) or a
            // string. Wherever an IComponent source fills a string destination, the result is the
            // component's PartNumber.
            this.CreateMap<IComponent, ISoftware, Software>();
            this.CreateMap<IComponent, IHardware, Hardware>().ForMember(dest => dest.SerialNumber, opt => opt.Ignore());
            CreateMap<IComponent, string>().ConvertUsing(src => src.PartNumber);
            // The Tea2 node map sets MainHardware from the whole Identification, so this converter
            // decides which data makes up the main hardware.
            this.CreateMap<ITea2EcuIdentification, IHardware, Hardware>().ConvertUsing(ConvertTea2EcuIdentificationToHardware);
            #endregion
            #region IParameter
            // Each parameter response type has its own converter into a read-only result list. The
            // Tea2Plus and Tea2 variants of update and monitoring responses are kept apart because
            // they are distinct source types.
            this.CreateMap<ITea2PlusParameterUpdateResponse, IReadOnlyList<IWriteParametersResult>, IReadOnlyList<WriteParametersResult>>().ConvertUsing(
                ConvertTea2PlusParameterUpdateResponseToWriteParameterResult);
            this.CreateMap<ITea2ParameterUpdateResponse, IReadOnlyList<IWriteParametersResult>, IReadOnlyList<WriteParametersResult>>().ConvertUsing(
                ConvertTea2ParameterUpdateResponseToWriteParameterResult);
            this.CreateMap<IParameterResponse, IReadOnlyList<IListParametersResult>, IReadOnlyList<ListParametersResult>>().ConvertUsing(
                ConvertParameterResponseToListParametersResults);
            this.CreateMap<ITea2PlusParameterMonitoringResponse, IReadOnlyList<IMonitorParametersResult>, IReadOnlyList<MonitorParametersResult>>().ConvertUsing(
                ConvertTea2PlusMonitorParametersResult);
            this.CreateMap<ITea2ParameterMonitoringResponse, IReadOnlyList<IMonitorParametersResult>, IReadOnlyList<MonitorParametersResult>>().ConvertUsing(
                ConvertTea2MonitorParametersResult);

            // The Tea2 test response fills both Error and Value. The Tea2Plus run response below
            // maps only Error and leaves Value and ResponseCode unset.
            this.CreateMap<ITea2OnVehicleTestResponse, IExecuteRoutineResult, ExecuteRoutineResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error))
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value));
            this.CreateMap<Tea2PlusOnVehicleTestRunResponse, IExecuteRoutineResult, ExecuteRoutineResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error))
                .ForMember(dest => dest.Value, opt => opt.Ignore())
                .ForMember(dest => dest.ResponseCode, opt => opt.Ignore());
            // Only Error is named for the session pump result; any other members are matched by
            // name.
            this.CreateMap<ITea2PlusSessionPumpResponse, IExecuteSessionPumpResult, ExecuteSessionPumpResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));

            // A parameter paired with a ParameterException becomes one list result through a
            // converter. The plain parameter map below never sets Error, so this tuple form is the
            // one that can carry an error.
            this.CreateMap<Tuple<ApciPlusWrapper.Domain.IParameter, ParameterException>, IListParametersResult, ListParametersResult>().ConvertUsing(ConvertTupleListParametersResult);
            // Parameter is mapped from the whole source parameter, through the
            // IParameter-to-Parameter map a few lines down.
            this.CreateMap<ApciPlusWrapper.Domain.IParameter, IListParametersResult, ListParametersResult>()
                .ForMember(dest => dest.Parameter, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.Progress, opt => opt.Ignore())
                .ForMember(dest => dest.Error, opt => opt.Ignore());

            this.CreateMap<ApciPlusWrapper.Domain.IParameter, IReadOnlyList<IListParameterOutput>, IReadOnlyList<ListParameterOutput>>().ConvertUsing(ConvertParameterToListParameterOutput);
            // ParameterValues is built from the whole parameter rather than from one member. The
            // map that serves it is the one that matches ParameterValues' destination type.
            this.CreateMap<ApciPlusWrapper.Domain.IParameter, ValueObjects.ParameterAggregate.IParameter, ValueObjects.ParameterAggregate.Parameter>()
                .ForMember(dest => dest.ParameterValues, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id));

            CreateMap<ApciPlusWrapper.Domain.IParameterId, ValueObjects.ParameterAggregate.IParameterId>().ConvertUsing(ConvertParameterIdToParameterId);

            // Every value record typed as the base IValueRecord goes through
            // ConvertValueRecordToValue. The Members of axis, array, matrix and struct records
            // below are mapped back into values through the maps in this group.
            CreateMap<IValueRecord, IValue>().ConvertUsing(ConvertValueRecordToValue);
            this.CreateMap<IStringRecord, IStringValue, StringValue>().ConvertUsing(ConvertStringRecordToStringValue);
            // The record's inner value is cast directly to bool, without any parsing of text.
            this.CreateMap<IBoolRecord, IBoolValue, BoolValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => (bool)src.Value.Value));
            this.CreateMap<IBlobRecord, IBlobValue, BlobValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Bytes));
            // The enum value is turned into text and then parsed. For example, an inner value of 7
            // gives "7" and then 7L; text that is not a whole number makes long.Parse throw, which
            // fails the mapping.
            this.CreateMap<IEnumRecord, IEnumValue, EnumValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => long.Parse(src.Value.Value.ToString())));
            this.CreateMap<IAxisRecord, IAxisValue, AxisValue>()
                .ForMember(dest => dest.ValueList, opt => opt.MapFrom(src => src.Members));
            this.CreateMap<IArrayRecord, IArrayValue, ArrayValue>()
                .ForMember(dest => dest.ValueList, opt => opt.MapFrom(src => src.Members));
            // The bit-field's Members fill ValueMap, and each member's value comes from the
            // IBitFieldMemberRecord-to-int map.
            this.CreateMap<IBitFieldRecord, IBitfieldValue, BitfieldValue>()
                .ForMember(dest => dest.ValueMap, opt => opt.MapFrom(src => src.Members));
            // The member's enum value is cast to byte before it becomes an int, so the result
            // always lies in 0 to 255.
            CreateMap<IBitFieldMemberRecord, int>().ConvertUsing(src => (byte)src.EnumRecord.Value.Value);
            // Leaf and non-leaf matrix dimensions both produce a MatrixValue from their Members,
            // so every level of a nested matrix record becomes a MatrixValue.
            this.CreateMap<IMatrixDimensionLeafRecord, IMatrixValue, MatrixValue>()
                .ForMember(dest => dest.ValueList, opt => opt.MapFrom(src => src.Members));
            this.CreateMap<IMatrixDimensionRecord, IMatrixValue, MatrixValue>()
                .ForMember(dest => dest.ValueList, opt => opt.MapFrom(src => src.Members));
            this.CreateMap<IStructRecord, IStructValue, StructValue>()
                .ForMember(dest => dest.ValueMap, opt => opt.MapFrom(src => src.Members));
            // The key of each entry is replaced by the member's own Identifier, and the member's
            // ValueRecord goes back through the IValue map. For example, an entry keyed "a" whose
            // member has Identifier "b" ends up keyed "b".
            CreateMap<KeyValuePair<string, IStructMemberRecord>, KeyValuePair<string, IValue>>().ConvertUsing(
                (src, dest, ctx) => KeyValuePair.Create(src.Value.Identifier, ctx.Mapper.Map<IValue>(src.Value.ValueRecord)));

            // A base-typed fault goes through ConvertFault. The Tea2Plus and concrete Fault
            // classes have their own converters to Iso15765 and J1587 faults below.
            CreateMap<ApciPlusWrapper.Domain.IFault, ValueObjects.FaultAggregate.IFault>().ConvertUsing(ConvertFault);

            // The DTC status byte, fault type and DTC are mapped without member configuration.
            CreateMap<ApciPlusWrapper.Domain.DtcStatusByte, ValueObjects.FaultAggregate.DtcStatusByte>();
            CreateMap<Tea2FaultType, J1587FaultType>();
            this.CreateMap<ApciPlusWrapper.Domain.IDtc, ValueObjects.FaultAggregate.IDtc, Dtc>();
            this.CreateMap<IFaultResponse, IReadOnlyList<IFaultResult>, IReadOnlyList<FaultResult>>()
                .ConvertUsing(ConvertToFaultResults);
            this.CreateMap<ITea2PlusFault, IIso15765Fault, Iso15765Fault>()
                .ConvertUsing(ConvertToIso15765Fault);
            this.CreateMap<Fault, IJ1587Fault, J1587Fault>()
                .ConvertUsing(ConvertToJ1587Fault);

            // ProgrammingResult is built from SoftwareDownloadResults through the
            // ConvertProgrammingResult map. The Tea2 download response below carries only Error.
            this.CreateMap<ITea2PlusSoftwareDownloadResponse, IIso15765WriteNodeResult, Iso15765WriteNodeResult>()
                .ForMember(dest => dest.ProgrammingResult, opt => opt.MapFrom(src => src.SoftwareDownloadResults))
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));
            this.CreateMap<ITea2PlusSoftwareDownloadResult, IProgrammingResult, ProgrammingResult>()
                .ConvertUsing(ConvertProgrammingResult);

            this.CreateMap<ITea2SoftwareDownloadResponse, IJ1587WriteNodeResult, J1587WriteNodeResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));

            // Maps a Tea2 parameter list into write-parameter inputs, entirely through a
            // converter.
            this.CreateMap<IReadOnlyList<ITea2Parameter>, IReadOnlyList<IWriteParameterInput>, IReadOnlyList<WriteParameterInput>>()
                .ConvertUsing(ConvertTea2ParameterToWriteParameterInput);

            this.CreateMap<ITea2TrafficRequestResponse, ITrafficRequestResult, TrafficRequestResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));

            // Any primitive value that fills a string member becomes Value.ToString(). A null
            // Value throws at that point.
            CreateMap<IPrimitiveValue, string>().ConvertUsing(src => src.Value.ToString());
            // The Tea2Plus control response and the general control response each have their own
            // converter into a result list.
            this.CreateMap<ITea2PlusParameterControlResponse, IReadOnlyList<IControlParametersResult>, IReadOnlyList<ControlParametersResult>>()
                .ConvertUsing(ConvertTea2PlusParameterControlResponseToControlParameterResult);
            this.CreateMap<IParameterControlResponse, IReadOnlyList<IControlParametersResult>, IReadOnlyList<ControlParametersResult>>()
                .ConvertUsing(ConvertParameterControlResponseToControlParametersResults);
            // The Include calls link the three concrete clearing-response maps to this base map. A
            // response typed as IFaultClearingResponse is then mapped by the map of its runtime
            // type.
            CreateMap<IFaultClearingResponse, IClearFaultResult>()
                .Include<ITea2FaultClearingResponse, IClearFaultResult>()
                .Include<ITea2PlusFaultClearingResponse, IClearFaultResult>()
                .Include<ITea2PlusVehicleFaultClearingResponse, IClearFaultResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error))
                .ForAllMembers(opt => opt.Ignore());
            // Error is built from the whole clearing response, which the response-to-ExceptionBase
            // converters below can serve.
            this.CreateMap<ITea2FaultClearingResponse, IClearFaultResult, ClearFaultResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src));
            this.CreateMap<ITea2PlusFaultClearingResponse, IClearFaultResult, ClearFaultResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src));
            this.CreateMap<ITea2PlusVehicleFaultClearingResponse, IClearFaultResult, ClearFaultResult>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src));
            CreateMap<ITea2FaultClearingResponse, ExceptionBase>().ConvertUsing(ConvertTea2FaultClearingResponseToExceptionBase);
            CreateMap<ITea2PlusFaultClearingResponse, ExceptionBase>().ConvertUsing(ConvertTea2PlusFaultClearingResponseToExceptionBase);
            CreateMap<ITea2PlusVehicleFaultClearingResponse, ExceptionBase>().ConvertUsing(ConvertTea2PlusVehicleFaultClearingResponseToExceptionBase);
            // The DoIP entity response has both a result converter and its own
            // response-to-ExceptionBase converter.
            this.CreateMap<ITea2PlusDoipEntityResponse, IDoipEntityResult, DoipEntityResult>().ConvertUsing(ConvertDoipEntityResult);
            CreateMap<ITea2PlusDoipEntityResponse, ExceptionBase>().ConvertUsing(ConvertTea2PlusDoipEntityResponseToExceptionBase);
            #endregion
        }
    }
}

/*
 * Registers AutoMapper maps that turn SOVD response types into this application's value objects.
 * These cover faults with their DTC, status bytes, identifiers and snapshots, vehicle-wide fault
 * lists, routine metadata and execution results, typed data values, node descriptions, parameter
 * lists, and update-package, update-status and certificate-status responses. Many member resolvers
 * call ctx.Mapper.Map themselves, so mapping one object fans out into the other maps registered
 * here. For example, a GetFaultResponse becomes an Iso15765Fault whose identifier, DTC, status
 * bytes, extended data and snapshots each pass through their own map. Members marked Ignore are
 * left at the destination's default.
 */
using AutoMapper;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.Core.ValueObjects.CertificateHandlerAggregate;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types;

namespace ElvaRo.Infrastructure.Services.Mapper.Sovd;

internal partial class SovdToValueObjectProfile : Profile
{
    /// <summary>
    /// All configuration happens in this constructor; the Convert* and Map* helpers it names belong
    /// to this partial class. Maps reference each other by type pair through ctx.Mapper at mapping
    /// time, not at registration time. So the order of the CreateMap calls below does not matter,
    /// but every type pair that a resolver passes to ctx.Mapper.Map must be registered somewhere,
    /// or the nested call fails when it runs.
    /// </summary>
    public SovdToValueObjectProfile()
    {
        // Map to our ValueObject models
        CreateMap<ExtendedData, IFaultExtendedData>().ConvertUsing(ConvertExtendedDataToFaultExtendedData);
        // The same SOVD Status is turned into two different byte types by two helpers. The fault
        // maps below use both: the Iso15765StatusByte is wrapped in an Iso15765FaultStatus, and
        // the DtcStatusByte is stored directly.
        CreateMap<Status, Iso15765StatusByte>().ConvertUsing((src, dest, ctx) => ConvertToIso15765StatusByte(src, dest, ctx));
        CreateMap<Status, DtcStatusByte>().ConvertUsing((src, dest, ctx) => ConvertToDtcStatusByte(src, dest, ctx));
        // The fault identifier built here is reused in two places. The Iso15765Fault maps call it
        // for their Identifier member, and the Dtc map below calls it again to get a display
        // value.
        CreateMap<Fault, IIso15765FaultIdentifier>().ConvertUsing((src, dest, ctx) => ConvertToIso15765FaultIdentifier(src, dest, ctx));
        // Each byte-level DTC member is resolved by MapDtcBytes with a fixed index that picks the
        // field: 0 HighByte, 1 MiddleByte, 2 FailureTypeByte, 3 SystemCategory, 4
        // ConsecutiveNumber, 5 FailureComponentIdentifier, 6 FailureCategory, 7 FailureSubType.
        // Changing an index moves data into a different member. The display value is the
        // exception: it maps the whole Fault to an identifier. If the result is null or not an
        // Iso15765FaultIdentifier, or its display value is null, it falls back to
        // src.Display_code.
        this.CreateMap<Fault, IDtc, Dtc>()
            .ForMember(dest => dest.HighByte, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 0, ctx)))
            .ForMember(dest => dest.MiddleByte, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 1, ctx)))
            .ForMember(dest => dest.FailureTypeByte, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 2, ctx)))
            .ForMember(dest => dest.SystemCategory, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 3, ctx)))
            .ForMember(dest => dest.ConsecutiveNumber, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 4, ctx)))
            .ForMember(dest => dest.FailureComponentIdentifier, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 5, ctx)))
            .ForMember(dest => dest.FailureComponentIdentifierDisplayValue, opt => opt.MapFrom((src, _, _, ctx) => (ctx.Mapper.Map<IIso15765FaultIdentifier>(src) as Iso15765FaultIdentifier)?.FailureComponentIdentifierDisplayValue ?? src.Display_code))
            .ForMember(dest => dest.FailureCategory, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 6, ctx)))
            .ForMember(dest => dest.FailureSubType, opt => opt.MapFrom((src, dest, _, ctx) => MapDtcBytes(src, dest, 7, ctx)));
        // A single EnvironmentData feeds two destinations: this map yields the snapshot list, and
        // the next one yields the extended data. The GetFaultResponse map below uses both on the
        // same Environment_data.
        CreateMap<EnvironmentData, IReadOnlyList<IIso15765FaultSnapshotData>>()
            .ConvertUsing((src, dest, ctx) => ConvertToFaultSnapshotDataList(src, dest, ctx));
        CreateMap<EnvironmentData, IFaultExtendedData>().ConvertUsing(ConvertEnvironmentDataToExtendedData);
        // A snapshot value has no conversion of its own; it forwards its Data to whatever IValue
        // map is registered for that data's type.
        CreateMap<SnapshotValue, IValue>().ConvertUsing((src, _, ctx) => ctx.Mapper.Map<IValue>(src.Data));
        // Builds a fault from a bare Fault item. FaultExtendedData, NodeId and Snapshots get no
        // value from this source and stay at their defaults. Both inactive flags are forced to
        // false. Status is converted twice, once per status byte type, so both maps for Status
        // must exist.
        CreateMap<Fault, Iso15765Fault>()
            .ForMember(dest => dest.Identifier, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<IIso15765FaultIdentifier>(src)))
            .ForMember(dest => dest.FaultStatus, opt => opt.MapFrom((src, _, _, ctx) => new Iso15765FaultStatus(ctx.Mapper.Map<Iso15765StatusByte>(src.Status))))
            .ForMember(dest => dest.FaultExtendedData, opt => opt.Ignore())
            .ForMember(dest => dest.Doid, opt => opt.MapFrom(src => src.Doid))
            .ForMember(dest => dest.NodeId, opt => opt.Ignore())
            .ForMember(dest => dest.Dtc, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<IDtc>(src)))
            .ForMember(dest => dest.DtcStatusByte, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<DtcStatusByte>(src.Status)))
            .ForMember(dest => dest.IsInactiveHealed, opt => opt.MapFrom(src => false))
            .ForMember(dest => dest.IsInactiveRecent, opt => opt.MapFrom(src => false))
            .ForMember(dest => dest.Snapshots, opt => opt.Ignore());

        // Same target as the Fault map, but the fault sits in an optional Item. When Item is null,
        // Identifier, FaultStatus, Doid and Dtc become null, and DtcStatusByte becomes 0 instead
        // of going through the Status map. Extended data comes from Environment_data through the
        // registered EnvironmentData map. Snapshots are null when Environment_data is null;
        // otherwise they come from the snapshot-list conversion.
        CreateMap<GetFaultResponse, Iso15765Fault>()
            .ForMember(dest => dest.Identifier, opt => opt.MapFrom((src, _, _, ctx) => src.Item is not null ? ctx.Mapper.Map<IIso15765FaultIdentifier>(src.Item) : null))
            .ForMember(dest => dest.FaultStatus, opt => opt.MapFrom((src, _, _, ctx) => src.Item is not null ? new Iso15765FaultStatus(ctx.Mapper.Map<Iso15765StatusByte>(src.Item.Status)) : null))
            .ForMember(dest => dest.FaultExtendedData, opt => opt.MapFrom(src => src.Environment_data))
            .ForMember(dest => dest.Doid, opt => opt.MapFrom(src => src.Item != null ? src.Item.Doid! : null))
            .ForMember(dest => dest.NodeId, opt => opt.Ignore())
            .ForMember(dest => dest.Dtc, opt => opt.MapFrom((src, _, _, ctx) => src.Item is not null ? ctx.Mapper.Map<IDtc>(src.Item) : null))
            .ForMember(dest => dest.DtcStatusByte, opt => opt.MapFrom((src, _, _, ctx) => src.Item is not null ? ctx.Mapper.Map<DtcStatusByte>(src.Item.Status) : 0))
            .ForMember(dest => dest.IsInactiveHealed, opt => opt.MapFrom(src => false))
            .ForMember(dest => dest.IsInactiveRecent, opt => opt.MapFrom(src => false))
            .ForMember(dest => dest.Snapshots, opt => opt.MapFrom((src, _, _, ctx) => src.Environment_data is not null ? ctx.Mapper.Map<IReadOnlyList<IIso15765FaultSnapshotData>>(src.Environment_data) : null));

        // Wraps the mapped fault in a result with Progress fixed at 0 and Error left unset. All
        // null handling comes from the Fault to Iso15765Fault map above.
        CreateMap<Fault, FaultResult>()
            .ForMember(dest => dest.Fault, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<Iso15765Fault>(src)))
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => (uint)0))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Same wrapper for a single-fault response. A response with a null Item still yields a
        // FaultResult whose Fault has null identifier, status and DTC, as set by the
        // GetFaultResponse map.
        CreateMap<GetFaultResponse, FaultResult>()
            .ForMember(dest => dest.Fault, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<Iso15765Fault>(src)))
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => (uint)0))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Vehicle-wide faults mapping
        CreateMap<VehicleFaultGetItem, IIso15765FaultIdentifier>().ConvertUsing((src, dest, ctx) => ConvertToIso15765FaultIdentifier(src, dest, ctx));
        // Vehicle-wide items use dedicated converters rather than member maps. This map and the
        // identifier map above give the item its own DTC and identifier conversion, separate from
        // the Fault-based ones.
        this.CreateMap<VehicleFaultGetItem, IDtc, Dtc>().ConvertUsing((src, dest, ctx) => ConvertToDtc(src, dest, ctx));
        // Converts one vehicle-wide fault item into a fault; the next map wraps such an item as a
        // FaultResult.
        CreateMap<VehicleFaultGetItem, Iso15765Fault>().ConvertUsing((src, dest, ctx) => ConvertVehicleFaultItemToIso15765Fault(src, dest, ctx));
        CreateMap<VehicleFaultGetItem, FaultResult>().ConvertUsing((src, dest, ctx) => ConvertVehicleFaultItemToFaultResult(src, dest, ctx));
        // Entry point for a whole vehicle-wide fault response. The converter produces the
        // read-only list of FaultResult; it can delegate per item to the VehicleFaultGetItem maps
        // registered just above.
        CreateMap<VehicleFaultsGetResponse, IReadOnlyList<FaultResult>>().ConvertUsing((src, dest, ctx) => ConvertVehicleFaultsResponseToFaultResults(src, dest, ctx));

        // Routine mapping
        this.CreateMap<GetOperationResponse, IOperationMetadata, OperationMetadata>().ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<OperationMetadata>(src.Item));
        // A GetOperationResponse is unwrapped to its Item and lands in this map. Only the two
        // renamed flags are configured; every other OperationMetadata member relies on
        // AutoMapper's same-name matching, so renaming a source property silently leaves the
        // target at its default.
        this.CreateMap<OperationDescription, IOperationMetadata, OperationMetadata>()
            .ForMember(dest => dest.IsAsynchronous, opt => opt.MapFrom(src => src.Asynchronous_execution))
            .ForMember(dest => dest.IsAutomaticStop, opt => opt.MapFrom(src => src.Automatic_stop));

        // ExecuteRoutine mapping
        this.CreateMap<GetExecutionStatusResponse, IExecuteRoutineResult, ExecuteRoutineResult>()
            .ForMember(dest => dest.ResponseCode, opt => opt.MapFrom(src => src.AsyncParameters))
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.AsyncParameters))
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.Progress ?? 0))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // ResponseCode and Value are both read from the same Parameters object; each is converted
        // through whichever registered map matches its source type and the destination member
        // type. Unlike the execution-status map above, which turns a null Progress into 0, this
        // one leaves Progress unset.
        this.CreateMap<StartExecutionResponse, IExecuteRoutineResult, ExecuteRoutineResult>()
            .ForMember(dest => dest.ResponseCode, opt => opt.MapFrom(src => src.Parameters))
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Parameters))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // ControlParameters mapping
        this.CreateMap<StartExecutionResponse, IControlParametersResult, ControlParametersResult>()
            .ForMember(dest => dest.CurrentValue, opt => opt.MapFrom(src => src.Parameters))
            .ForMember(dest => dest.InputOutputId, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Progress, opt => opt.Ignore());

        // ExecutionStatus -> status byte mapping
        CreateMap<ExecutionStatus, byte>().ConvertUsing(ConvertExecutionStatus);
        // The destination is byte?, so these converters can report that no status byte is present
        // instead of forcing a value. The map above, for ExecutionStatus, always yields a plain
        // byte.
        CreateMap<ExecutionResult, byte?>().ConvertUsing(ConvertExecutionStatusFromParameters);
        // Asynchronous results get their own status-byte and IValue converters, kept parallel to
        // the ExecutionResult pair: one map for the status byte and one for the value.
        CreateMap<AsyncExecutionResult, byte?>().ConvertUsing(ConvertAsyncExecutionResultToStatusByte);

        // ExecutionResult -> IValue mapping
        CreateMap<ExecutionResult, IValue>().ConvertUsing((src, dest, ctx) =>
            // Convert ExecutionResult.Data to appropriate IValue type using SovdData mapping
            src?.Data != null ? ctx.Mapper.Map<IValue>(src.Data) : dest);

        // AsyncExecutionResult -> IValue mapping
        CreateMap<AsyncExecutionResult, IValue>().ConvertUsing(ConvertAsyncExecutionResultToValue);

        // SovdData/ValueAggregate mapping
        CreateMap<SovdData, IValue>().ConvertUsing(ConvertFromSovdDataToValue);
        // The ISovdValue map and the SovdData map above dispatch to the typed maps that follow,
        // one per SOVD value kind. Along the way a date-time becomes a string in round-trip "o"
        // format, an enumeration is widened to long, and scalars, strings and blobs copy their
        // Value. Unit and Encoding are never set by these maps.
        CreateMap<ISovdValue, IValue>().ConvertUsing(ConvertFromSovdValueToValue);

        // SovdArray to IArrayValue mapping
        this.CreateMap<SovdArray, IArrayValue, ArrayValue>()
            .ForMember(dest => dest.ValueList, opt => opt.MapFrom(src => src.Value));

        // SovdStruct to IStructValue mapping
        this.CreateMap<SovdStruct, IStructValue, StructValue>()
            .ForMember(dest => dest.ValueMap, opt => opt.MapFrom(src => src));

        // SovdScalar to IDoubleValue mapping
        this.CreateMap<SovdScalar, IDoubleValue, DoubleValue>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value))
            .ForMember(dest => dest.Unit, opt => opt.Ignore());

        // SovdBoolean to IBoolValue mapping
        this.CreateMap<SovdBoolean, IBoolValue, BoolValue>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value));

        // SovdString to IStringValue mapping
        this.CreateMap<SovdString, IStringValue, StringValue>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value))
            .ForMember(dest => dest.Encoding, opt => opt.Ignore());

        // SovdBlob to IBlobValue mapping
        this.CreateMap<SovdBlob, IBlobValue, BlobValue>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value));

        // SovdDateTime to IStringValue mapping
        this.CreateMap<SovdDateTime, IStringValue, StringValue>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value.ToString("o")))
            .ForMember(dest => dest.Encoding, opt => opt.Ignore());

        // SovdEnumeration to IEnumValue mapping
        this.CreateMap<SovdEnumeration, IEnumValue, EnumValue>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => (long)src.Value));

        // Also ensure numeric conversions are explicitly available if needed
        CreateMap<SovdEnumeration, int>()
            .ConvertUsing(src => src.Value);

        // SovdBitField to IBitfieldValue mapping
        this.CreateMap<SovdBitField, IBitfieldValue, BitfieldValue>()
            .ForMember(dest => dest.ValueMap, opt => opt.MapFrom(src => src));

        // GetNodeRequestResponse -> IReadOnlyList<ListNodesResult> mapping
        CreateMap<GetNodeRequestResponse, IReadOnlyList<ListNodesResult>>()
            .ConvertUsing((src, dest, ctx) => ConvertToListNodesResults(src, dest, ctx));

        // GetNodeRequestResponse -> IIso15765SovdNode mapping
        this.CreateMap<GetNodeRequestResponse, IIso15765SovdNode, Iso15765SovdNode>()
            .ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.PhysicalAddress, opt => opt.Ignore())
            .ForMember(dest => dest.NodeName, opt => opt.Ignore())
            .ForMember(dest => dest.PrimaryBootloader, opt => opt.Ignore())
            .ForMember(dest => dest.SecondaryBootloader, opt => opt.Ignore())
            .ForMember(dest => dest.DataPatchList, opt => opt.Ignore())
            .ForMember(dest => dest.MainSoftware, opt => opt.Ignore())
            .ForMember(dest => dest.MainHardware, opt => opt.Ignore())
            .ForMember(dest => dest.DataList, opt => opt.Ignore())
            .ForMember(dest => dest.SubHardwareList, opt => opt.Ignore())
            .ForMember(dest => dest.ComplementarySoftwareList, opt => opt.Ignore())
            .ForMember(dest => dest.Id, opt => opt.Ignore())
            .ForMember(dest => dest.MaximumResetTimes, opt => opt.Ignore())
            .ForMember(dest => dest.ConnectionInformation, opt => opt.Ignore())
            .ForMember(dest => dest.IsDoipSupported, opt => opt.Ignore())
            .ForMember(dest => dest.IsDoipPresent, opt => opt.Ignore());

        // The Id rule works like this: a null or whitespace SOVD Id gives a PhysicalAddressNodeId
        // built from Physical_address, while any other Id is cast to NodeName. NodeName is cast
        // from Id whatever its value. Convert.ToUInt16 throws OverflowException above 65535; for
        // example, 3712 converts unchanged. Null component lists are treated as empty.
        // SingleOrDefault passes null to the mapper when no component of that type exists, and
        // throws InvalidOperationException when two exist. Data-patch, data, complementary and
        // sub-hardware lists build Software or Hardware objects directly. ProductIdentifier is
        // kept only when the destination already is an Iso15765NodeBase, otherwise null.
        this.CreateMap<NodeRequestNode, IIso15765SovdNode, Iso15765SovdNode>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom((src, dest) => String.IsNullOrWhiteSpace(src.Id) ? new PhysicalAddressNodeId { PhysicalAddress = Convert.ToUInt16(src.Physical_address) } as IIso15765NodeId: (NodeName)src.Id))
            .ForMember(dest => dest.NodeName, opt => opt.MapFrom(src => (NodeName)src.Id))
            .ForMember(dest => dest.PhysicalAddress, opt => opt.MapFrom(src => Convert.ToUInt16(src.Physical_address)))
            .ForMember(dest => dest.PrimaryBootloader, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<ISoftware>((src.Software_components ?? Enumerable.Empty<NodeRequestComponent>()).SingleOrDefault(x => x.Module_type == ModuleType.Pbl))))
            .ForMember(dest => dest.SecondaryBootloader, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<ISoftware>((src.Software_components ?? Enumerable.Empty<NodeRequestComponent>()).SingleOrDefault(x => x.Module_type == ModuleType.Sbl))))
            .ForMember(dest => dest.DataPatchList, opt => opt.MapFrom((src, _, _, _) => (src.Software_components ?? Enumerable.Empty<NodeRequestComponent>()).Where(x => x.Module_type == ModuleType.Data_patch).Select(x => (ISoftware)new Software { PartNumber = x.Part_number }).ToList()))
            .ForMember(dest => dest.MainSoftware, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<ISoftware>((src.Software_components ?? Enumerable.Empty<NodeRequestComponent>()).SingleOrDefault(x => x.Module_type == ModuleType.Msw))))
            .ForMember(dest => dest.MainHardware, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<IHardware>((src.Hardware_components ?? Enumerable.Empty<NodeRequestComponent>()).SingleOrDefault(x => x.Module_type == ModuleType.Main_hw))))
            .ForMember(dest => dest.DataList, opt => opt.MapFrom((src, _, _, _) => (src.Software_components ?? Enumerable.Empty<NodeRequestComponent>()).Where(x => x.Module_type == ModuleType.Data).Select(x => (ISoftware)new Software { PartNumber = x.Part_number }).ToList()))
            .ForMember(dest => dest.SubHardwareList, opt => opt.MapFrom((src, _, _, _) => (src.Hardware_components ?? Enumerable.Empty<NodeRequestComponent>()).Where(x => x.Module_type == ModuleType.Sub_hw).Select(x => (IHardware)new Hardware { PartNumber = x.Part_number, SerialNumber = x.Serial_number }).ToList()))
            .ForMember(dest => dest.ComplementarySoftwareList, opt => opt.MapFrom((src, _, _, _) => (src.Software_components ?? Enumerable.Empty<NodeRequestComponent>()).Where(x => x.Module_type == ModuleType.Csw).Select(x => (ISoftware)new Software { PartNumber = x.Part_number }).ToList()))
            .ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom((src, dest) => dest is Iso15765NodeBase<ISovdConnectionInformation> nodeBase ? nodeBase.ProductIdentifier : null))
            .ForMember(dest => dest.MaximumResetTimes, opt => opt.Ignore())
            .ForMember(dest => dest.ConnectionInformation, opt => opt.Ignore())
            .ForMember(dest => dest.IsDoipSupported, opt => opt.Ignore())
            .ForMember(dest => dest.IsDoipPresent, opt => opt.Ignore());

        // Nested component mapping to Software (for PrimaryBootloader, SecondaryBootloader, DataPatchList)
        this.CreateMap<NodeRequestComponent, ISoftware, Software>()
            .ForMember(dest => dest.PartNumber, opt => opt.MapFrom(src => src.Part_number));

        // Nested component mapping to Hardware (for HardwareModules)
        this.CreateMap<NodeRequestComponent, IHardware, Hardware>()
            .ForMember(dest => dest.PartNumber, opt => opt.MapFrom(src => src.Part_number))
            .ForMember(dest => dest.SerialNumber, opt => opt.MapFrom(src => src.Serial_number));

        // GetNodeRequestResponse -> IProductIdentifier mapping (extract nested fields)
        this.CreateMap<GetNodeRequestResponse, IProductIdentifier, ProductIdentifier>()
            .ForMember(dest => dest.Vin, opt => opt.MapFrom(src => src.Vin))
            .ForMember(dest => dest.Make, opt => opt.MapFrom(src => src.Brand))
            .ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => MapChassisIdentifier(src.Chassis_id)));

        // GetAllDataResponse -> IReadOnlyList<ListParametersResult> mapping
        CreateMap<GetAllDataResponse, IReadOnlyList<ListParametersResult>>()
            .ConvertUsing((src, dest, ctx) => ConvertToListParametersResults(src, dest, ctx));

        // ValueMetaData to IListParametersResult mapping
        this.CreateMap<ValueMetaData, IListParametersResult, ListParametersResult>()
            .ForMember(dest => dest.Parameter, opt => opt.MapFrom((src, _, _, ctx) => ConvertValueMetaDataToParameter(src, ctx)))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // ReadValue to IListParametersResult mapping
        this.CreateMap<ReadValue, IListParametersResult, ListParametersResult>()
            .ForMember(dest => dest.Parameter, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Progress, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => { opt.PreCondition(src => !src.Errors.IsNullOrEmpty()); opt.MapFrom(src => src.Errors); });

        // ReadValue to IParameter mapping
        this.CreateMap<ReadValue, IParameter, Parameter>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.ParameterValues, opt => opt.MapFrom(src => src.Data));

        // String to IParameterId mapping
        CreateMap<string, IParameterId>()
            .ConvertUsing((src, dest, ctx) => ConvertToParameterId(src, dest, ctx));

        // ComponentInfoRead to IListParameterOutput mapping
        this.CreateMap<ComponentInfoRead, IListParameterOutput, ListParameterOutput>()
            .ConvertUsing((src, dest, ctx) => ConvertComponentInfoReadToListParameterOutput(src, dest, ctx));

        // SovdData to ReadOnlyList<ListParameterOutput> mapping
        this.CreateMap<SovdData, IReadOnlyList<IListParameterOutput>, IReadOnlyList<ListParameterOutput>>()
            .ConvertUsing((src, dest, ctx) => ConvertToReadOnlyListOfListParameterOutput(src, dest, ctx));

        // SovdData to IListParameterOutput mapping
        this.CreateMap<SovdData, IListParameterOutput, ListParameterOutput>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.NodeId, opt => opt.Ignore())
            .ForMember(dest => dest.ProdComException, opt => opt.Ignore());

        // ReadVehicleParametersResponse -> IReadOnlyList<ListParametersResult> mapping
        CreateMap<ReadVehicleParametersResponse, IReadOnlyList<ListParametersResult>>()
            .ConvertUsing((src, dest, ctx) => ConvertBroadcastToListParametersResults(src, dest, ctx));

                // Response7 -> IUpdatePackage mapping
                CreateMap<Response7, IUpdatePackage>()
                    .ConvertUsing((src, _) => ConvertToUpdatePackage(src));

                // Response8 -> IVehicleUpdateStatus mapping
                CreateMap<Response8, IVehicleUpdateStatus>()
                    .ConvertUsing((src, _) => ConvertToVehicleUpdateStatus(src));

                // ResponseGetCertStatus -> ICertStatusInfo mapping
                CreateMap<ResponseGetCertStatus, ICertStatusInfo>()
                    .ConvertUsing((src, _) => ConvertToCertStatusInfo(src));
    }

}

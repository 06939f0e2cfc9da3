/*
 * Turns the program's domain model (interfaces and enums from the Types.Model namespaces and the
 * ProductService responses) into the generated protobuf message types. The constructor only
 * registers maps: most copy members by name, and enums go through explicit switches that throw
 * ArgumentOutOfRangeException for any value not listed. Polymorphic sources such as nodes,
 * identifiers, values, faults, adapters and write-node responses pass through private converters
 * that test the runtime interface, set one matching field of the wrapper message, and call
 * ctx.Mapper again for the inner part. Lists become RepeatedField through ConvertList, which skips
 * items that map to null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AutoMapper;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Model.Disk;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Model.Product;
using Dordera.ProdCom.Types.Model.Software;
using Dordera.ProdCom.Types.Model.File;
using Dordera.ProdCom.Types.Model.Sovd;
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;
using Dordera.ProdCom.Types.Model.Value;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Proto.AutoMapper.Profiles;

/// <summary>
/// An AutoMapper profile with no fields or state of its own; a mapper configuration that loads it
/// gets every map below at once.
/// </summary>
public class DorderaToProtoProfile : Profile
{
  /// <summary>
  /// Each CreateMap call only records a map; the converters named here run later, each time a
  /// mapper built from this profile maps a matching source, so they may call ctx.Mapper for types
  /// registered further down.
  /// </summary>
  public DorderaToProtoProfile()
  {
    // The node converter dispatches on the runtime interface and maps the source again through one
    // of the three per-protocol Node maps that follow.
    CreateMap<INode, Node>()
        .ConvertUsing(ConvertNode);

    CreateMap<IJ1587Node, Node>()
        .ForMember(dest => dest.J1587, opt => opt.MapFrom(src => src))
        .ForMember(dest => dest.Iso14229, opt => opt.Ignore())
        .ForMember(dest => dest.J1939, opt => opt.Ignore());

    // Same pattern as the J1587 node map, with only the Iso14229 sub-message filled.
    CreateMap<IIso14229Node, Node>()
        .ForMember(dest => dest.Iso14229, opt => opt.MapFrom(src => src))
        .ForMember(dest => dest.J1587, opt => opt.Ignore())
        .ForMember(dest => dest.J1939, opt => opt.Ignore());

    // Same pattern again, with only the J1939 sub-message filled.
    CreateMap<IJ1939Node, Node>()
        .ForMember(dest => dest.J1939, opt => opt.MapFrom(src => src))
        .ForMember(dest => dest.Iso14229, opt => opt.Ignore())
        .ForMember(dest => dest.J1587, opt => opt.Ignore());

    // These three plain maps copy the protocol-specific node members by name into the sub-messages
    // used by the Node maps above.
    CreateMap<IJ1587Node, J1587Node>();

    CreateMap<IIso14229Node, Iso14229Node>();

    CreateMap<IJ1939Node, J1939Node>();

    // Identifiers also dispatch by runtime interface; a null identifier maps to null, which leaves
    // the message field unset.
    CreateMap<INodeIdentifier, NodeIdentifier>()
        .ConvertUsing(ConvertNodeIdentifier);

    CreateMap<IJ1587NodeIdentifier, J1587NodeIdentifier>();
    CreateMap<IIso14229NodeIdentifier, Iso14229NodeIdentifier>();

    CreateMap<IJ1939NodeIdentifier, J1939NodeIdentifier>();
    // Protobuf string fields reject null: an unknown VIN or make becomes an empty string.
    CreateMap<IProductIdentifier, ProductIdentifier>()
        .ForMember(dest => dest.Vin, opt => opt.MapFrom(src => src.Vin ?? string.Empty))
        .ForMember(dest => dest.Make, opt => opt.MapFrom(src => src.Make ?? string.Empty));
    // Copied member by name, with no null handling for string members, unlike the product
    // identifier map above.
    CreateMap<IChassisIdentifier, ChassisIdentifier>();
    CreateMap<ISoftware, Software>();
    CreateMap<IHardware, Hardware>();

    CreateMap<INodeName, NodeName>();

    // The converter reuses an existing destination if AutoMapper passes one and sets only the
    // sub-field for the protocol of the runtime source.
    CreateMap<IConnectionSpeed, ConnectionSpeed>()
        .ConvertUsing(ConvertConnectionSpeed);

    CreateMap<IIso14229ConnectionSpeed, Iso14229ConnectionSpeed>();

    CreateMap<IJ1587ConnectionSpeed, J1587ConnectionSpeed>();

    CreateMap<IJ1939ConnectionSpeed, J1939ConnectionSpeed>();

		// ProductService commands
		CreateMap<INodeResponse, ListNodesResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		// Error is ignored on this and the other response maps, so this profile never fills it
		// from the source; the two write-node converters further down are the only code in this
		// profile that sets an Error member.
		CreateMap<IParameterResponse, ListParametersResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		CreateMap<IListLampsResponse, ListLampsResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		CreateMap<IMonitorConnectionResponse, MonitorConnectionResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());
		// Readout rows copy member by name; their ConnectionStatus member uses the enum converter
		// registered next.
		CreateMap<IMonitorConnectionReadout, MonitorConnectionReadout>();
    // The domain and protobuf enums share a simple name, so the full namespace picks the source
    // side; the switch maps the three known states and throws for any other value.
    CreateMap<Dordera.ProdCom.Types.Model.Connection.ConnectionStatus, ConnectionStatus>()
        .ConvertUsing(ConvertConnectionStatus);

		// The readout is mapped from the whole response through the converter registered next,
		// which returns null when no power state is known; AllowNull keeps that null rather than
		// letting AutoMapper build an empty readout, so the message field is left unset.
		CreateMap<IVehiclePowerStateResponse, ReadVehiclePowerStateResponse>()
				.ForMember(dest => dest.VehiclePowerStateReadout, opt => opt.MapFrom(src => src))
				.ForMember(dest => dest.VehiclePowerStateReadout, opt => opt.AllowNull())
				.ForMember(dest => dest.Error, opt => opt.Ignore());
		// Only entry point for a readout built from a response; see
		// ConvertVehiclePowerStateReadout for the null case.
		CreateMap<IVehiclePowerStateResponse, VehiclePowerStateReadout>()
				.ConvertUsing(ConvertVehiclePowerStateReadout);

		// Used both directly and by the enum-to-readout map below, which maps its single member
		// from the enum itself.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState, VehiclePowerState>()
				.ConvertUsing(ConvertVehiclePowerState);

		// ConvertVehiclePowerStateReadout calls this map with the nullable enum once it has
		// checked that a value is present.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState, VehiclePowerStateReadout>()
				.ForMember(dest => dest.VehiclePowerState,
						opt => opt.MapFrom(src => src));

    CreateMap<IParameterReadout, ParameterReadout>();
    // Parameter identifiers come in four shapes, and the converter sets exactly one of Code, Pid,
    // Ppid or Pgn.
    CreateMap<IParameterIdentifier, ParameterIdentifier>()
    .ConvertUsing(ConvertParameterIdentifier);

    CreateMap<INodeValueParameterReadout, NodeValueParameterReadout>();

    // Root of the recursive value tree: every value, including each element of arrays, axes and
    // matrices and each struct entry, goes through ConvertValue, which wraps it in a Value and
    // sets the one field for its runtime type.
    CreateMap<IValue, Value>()
		.ConvertUsing(ConvertValue);

    CreateMap<IArrayValue, ArrayValue>()
      .ConvertUsing(ConvertArrayValue);

    CreateMap<IAxisValue, AxisValue>()
      .ConvertUsing(ConvertAxisValue);

    // Bitfields, booleans and enums below copy member by name with no null substitution.
    CreateMap<IBitfieldValue, BitfieldValue>();

    // Maps one string-keyed entry: the key is kept as is and the value is converted through
    // ConvertValue.
    CreateMap<KeyValuePair<string, IValue>, KeyValuePair<string, Value>>()
      .ConvertUsing(ConvertStructItem);

    CreateMap<IBlobValue, BlobValue>()
      .ConvertUsing(ConvertBlobValue);

    // ByteString.CopyFrom copies the bytes, so later changes to the source array do not reach the
    // message; ConvertBlobValue checks for a null array before this runs.
    CreateMap<byte[], ByteString>()
      .ConvertUsing((src, _) => ByteString.CopyFrom(src));

    CreateMap<IBoolValue, BoolValue>();
    CreateMap<IEnumValue, EnumValue>();

    // A matrix or string with a null inner payload maps to null rather than to an empty message.
    CreateMap<IMatrixValue, MatrixValue>()
        .ConvertUsing(ConvertMatrixValue);

    CreateMap<IStringValue, StringValue>()
        .ConvertUsing(ConvertStringValue);

    CreateMap<IStructValue, StructValue>();

    // Each numeric value map from here to the double map replaces a null Unit with an empty string
    // so the protobuf string setter accepts it; the numeric payload itself copies by name.
    CreateMap<ISByteValue, SByteValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IByteValue, ByteValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IUShortValue, UShortValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IShortValue, ShortValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IUIntegerValue, UIntegerValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IIntegerValue, IntegerValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IULongValue, ULongValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<ILongValue, LongValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IFloatValue, FloatValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IDoubleValue, DoubleValue>()
        .ForMember(dest => dest.Unit, opt => opt.MapFrom(src => src.Unit ?? ""));

    CreateMap<IFaultResponse, ListFaultsResponse>()
        .ForMember(dest => dest.Error, opt => opt.Ignore());
    // The fault converter fills the shared members first and then the protocol-specific identifier
    // and data for the runtime fault type.
    CreateMap<IFault, Fault>()
    .ConvertUsing(ConvertFault);

    // The five listed statuses map one to one; any other value throws.
    CreateMap<Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus, TorronixFaultStatus>()
    .ConvertUsing(ConvertTorronixFaultStatus);

    CreateMap<IJ1939Lamps, J1939Lamps>();
    CreateMap<IJ1939Lamp, J1939Lamp>();

    // Used for lamp flash states; only Off, Fast and Slow are accepted.
    CreateMap<Dordera.ProdCom.Types.Model.Fault.FlashStatus, FlashStatus>()
    .ConvertUsing(ConvertFlashStatus);

    CreateMap<IFaultsReadout, FaultsReadout>();

    CreateMap<IFaultStatusByte, FaultStatusByte>();

    // Only Pid, Ppid, Sid and Psid are accepted; any other value throws.
    CreateMap<Dordera.ProdCom.Types.Model.Fault.J1587FaultType, J1587FaultType>()
      .ConvertUsing(ConvertJ1587FaultType);

    CreateMap<IJ1587FaultIdentifier, J1587FaultIdentifier>();

    CreateMap<IIso14229FaultIdentifier, Iso14229FaultIdentifier>();

    CreateMap<IJ1939FaultIdentifier, J1939FaultIdentifier>();

    CreateMap<IFaultExtendedData, FaultExtendedData>();

    // The source calls the frame contents Data, so the freeze frame member is named explicitly;
    // TimeHeader has the same name on both sides.
    CreateMap<IJ1587FaultFreezeFrame, J1587FaultFreezeFrame>()
        .ForMember(dest => dest.FreezeFrame, opt => opt.MapFrom(src => src.Data))
        .ForMember(dest => dest.TimeHeader, opt => opt.MapFrom(src => src.TimeHeader));

    // The source member is Values and the destination member is Value, so the name-based match
    // would miss it without this line.
    CreateMap<IJ1587FaultFreezeFrameData, J1587FreezeFrameData>()
        .ForMember(dest => dest.ParameterIdentifier, opt => opt.MapFrom(src => src.ParameterIdentifier))
        .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Values));

    CreateMap<IIso14229FaultSnapshotData, Iso14229FaultSnapshotData>()
        .ForMember(dest => dest.ParameterIdentifier, opt => opt.MapFrom(src => src.ParameterIdentifier))
        .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value))
        .ForMember(dest => dest.SnapshotRecordType, opt => opt.MapFrom(src => src.SnapshotRecordType));

    // No converter is given here, unlike the other enums in this profile, so AutoMapper's built-in
    // enum conversion handles it.
    CreateMap<Dordera.ProdCom.Types.Model.Fault.SnapshotRecordType, SnapshotRecordType>();

    CreateMap<IJ1587FaultFreezeFrameValue, J1587FaultFreezeFrameValue>();

    // Registered as a type converter, so every DateTime? member mapped to a string member anywhere
    // in this profile is formatted by ConvertDateTime.
    CreateMap<DateTime?, string>()
    .ConvertUsing(ConvertDateTime);

    // These list maps share one generic converter: a null list leaves the destination as it was,
    // and items that map to null are dropped rather than added.
    CreateMap<IReadOnlyList<IValue>, RepeatedField<Value>>()
        .ConvertUsing(ConvertList<IValue, Value>);

    CreateMap<IReadOnlyList<string>, RepeatedField<string>>()
        .ConvertUsing(ConvertList<string, string>);

    CreateMap<IReadOnlyList<int>, RepeatedField<int>>()
        .ConvertUsing(ConvertList<int, int>);

    // Origins values inside the list go through ConvertOrigins, so an unknown origin throws in the
    // middle of building the list.
    CreateMap<IReadOnlyList<Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.Origins>, RepeatedField<Origins>>()
        .ConvertUsing(ConvertList<Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.Origins, Origins>);

    CreateMap<IReadOnlyList<ISoftware>, RepeatedField<Software>>()
        .ConvertUsing(ConvertList<ISoftware, Software>);

    CreateMap<IReadOnlyList<IHardware>, RepeatedField<Hardware>>()
        .ConvertUsing(ConvertList<IHardware, Hardware>);

		CreateMap<IResponse, ProgressResponse>()
				.Include<Dordera.ProdCom.Types.Services.ProductService.ProgressResponse, ProgressResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());
		CreateMap<Dordera.ProdCom.Types.Services.ProductService.ProgressResponse, ProgressResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		// Same Include pattern as ProgressResponse, producing a ClearFaultsResponse instead.
		CreateMap<IResponse, ClearFaultsResponse>()
				.Include<Dordera.ProdCom.Types.Services.ProductService.ProgressResponse, ClearFaultsResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());
		CreateMap<Dordera.ProdCom.Types.Services.ProductService.ProgressResponse, ClearFaultsResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		// Per-parameter write errors map through the plain WriteParameterError map on the next
		// line; the response-level Error stays ignored.
		CreateMap<IWriteParameterResponse, WriteParametersResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());
		CreateMap<IWriteParameterError, WriteParameterError>();

		// Result is built from the whole source by ConvertRoutineResult, which reads both the
		// output value and the optional status byte.
		CreateMap<IExecuteRoutineResponse, ExecuteRoutineResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore())
				.ForMember(dest => dest.Result,
						opt => opt.MapFrom(src => src));
		CreateMap<IExecuteRoutineResponse, RoutineResult>()
				.ConvertUsing(ConvertRoutineResult);

		// Both members are named explicitly; the product identifier goes through the VIN and make
		// null handling registered near the top.
		CreateMap<IInconsistentProductInformation, InconsistentProductInformation>()
				.ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.NodeIdentifier))
				.ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src.ProductIdentifier));
		// Unwraps the nested identifier so an inconsistency record can stand wherever a
		// ProductIdentifier is expected.
		CreateMap<IInconsistentProductInformation, ProductIdentifier>()
				.ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<ProductIdentifier>(src.ProductIdentifier));
		CreateMap<Dordera.ProdCom.Types.Model.Product.InconsistentProductInformation, InconsistentProductInformation>();

		CreateMap<IIdentifyProductReadout, IdentifyProductReadout>();

		CreateMap<Dordera.ProdCom.Types.Services.ProductService.IdentifyProductResponse, IdentifyProductResponse>()
				.ForMember(dest => dest.IdentifyProductReadout, opt => opt.MapFrom(src => src.IdentifyProductReadout))
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		CreateMap<IReadOnlyList<Dordera.ProdCom.Types.Model.Product.InconsistentProductInformation>, RepeatedField<InconsistentProductInformation>>()
				.ConvertUsing(ConvertList<Dordera.ProdCom.Types.Model.Product.InconsistentProductInformation, InconsistentProductInformation>);

		// Like SnapshotRecordType, this enum has no converter and relies on AutoMapper's built-in
		// enum conversion.
		CreateMap<Dordera.ProdCom.Types.Model.Product.ProductType, ProductType>();

		CreateMap<IIdentifyProductResponse, IdentifyProductResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		// Software commands

		CreateMap<IWriteNodeResponse, WriteNodeResponse>()
				.ConvertUsing(ConvertWriteNodeResponse);
		// The protocol-specific converters build the full response; ConvertWriteNodeResponse
		// reaches them by mapping the source again under its runtime interface.
		CreateMap<IIso14229WriteNodeResponse, WriteNodeResponse>()
				.ConvertUsing(ConvertIso14229WriteNodeResponse);
		// Same as the Iso14229 entry, for J1587 write responses.
		CreateMap<IJ1587WriteNodeResponse, WriteNodeResponse>()
				.ConvertUsing(ConvertJ1587WriteNodeResponse);

		// Name-based map that fills the Iso14229 result sub-message from the same response object
		// the converter receives.
		CreateMap<IIso14229WriteNodeResponse, Iso14229WriteNodeResult>();
		// Copies programming results member by name into the bootloader result message.
		CreateMap<IProgrammingResult, BootloaderResult>();

		// Name-based map for the J1587 result sub-message, used by ConvertJ1587WriteNodeResponse.
		CreateMap<IJ1587WriteNodeResponse, J1587WriteNodeResult>();


		// Copies write inputs member by name.
		CreateMap<IWriteParameterInput, WriteParameterInput>();

		// A progress update for a power-state read carries only the progress: the cast turns the
		// source Progress into the int the message holds, and the readout and Error are ignored so
		// they stay unset.
		CreateMap<Dordera.ProdCom.Types.Services.ProductService.ProgressResponse, ReadVehiclePowerStateResponse>()
				.ForMember(dest => dest.Progress,
						opt => opt.MapFrom(src => (int)src.Progress))
				.ForMember(dest => dest.VehiclePowerStateReadout,
						opt => opt.Ignore())
				.ForMember(dest => dest.Error,
						opt => opt.Ignore());

		// The four listed methods map one to one; any other value throws.
		CreateMap<Dordera.ProdCom.Types.Model.Device.AuthenticationMethod, AuthenticationMethod>()
				.ConvertUsing(ConvertAuthenticationMethod);

		// Note that the source AP member maps to the protobuf Ap member in
		// ConvertVocom2ConnectionType.
		CreateMap<Dordera.ProdCom.Types.Model.Device.Vocom2ConnectionType, Vocom2ConnectionType>()
				.ConvertUsing(ConvertVocom2ConnectionType);

		// Copied by name; its Vocom2Type and connection type members use the enum converters
		// registered next to it.
		CreateMap<IVocom2Info, Vocom2Info>();

		// Tough, Dongle and Tgw map one to one; any other value throws.
		CreateMap<Dordera.ProdCom.Types.Model.Device.Vocom2Type, Vocom2Type>()
				.ConvertUsing(ConvertVocom2Type);

		// Each SOVD address string may be null and is replaced with an empty string so the
		// protobuf setters accept it.
		CreateMap<ISovdInfo, SovdInfo>()
				.ForMember(dest => dest.PhysicalId, opt => opt.MapFrom(src => src.PhysicalId ?? string.Empty))
				.ForMember(dest => dest.IpAddress, opt => opt.MapFrom(src => src.IpAddress ?? string.Empty))
				.ForMember(dest => dest.AccessUrl, opt => opt.MapFrom(src => src.AccessUrl ?? string.Empty));

		// Device entries copy by name and become items of DeviceInfoList through the member
		// mapping two lines below.
		CreateMap<IGenericRp1210DeviceInfo, GenericRp1210DeviceInfo>();

		// The source exposes Protocols and Devices while the message names its lists
		// ProtocolInfoList and DeviceInfoList, so both are mapped explicitly.
		CreateMap<IGenericRp1210Info, GenericRp1210Info>()
				.ForMember(dest => dest.ProtocolInfoList, opt => opt.MapFrom(src => src.Protocols))
				.ForMember(dest => dest.DeviceInfoList, opt => opt.MapFrom(src => src.Devices));

		// Protocol entries copy by name and become items of ProtocolInfoList.
		CreateMap<IGenericRp1210ProtocolInfo, GenericRp1210ProtocolInfo>();

		// Adapter details are polymorphic; ConvertAdapterInfo sets exactly one of the three
		// adapter fields.
		CreateMap<IAdapterInfo, AdapterInfo>()
				.ConvertUsing(ConvertAdapterInfo);

		// File and disk information copy member by name.
		CreateMap<IFileInformation, FileInformation>();

		// Plain name-based map with no null substitution.
		CreateMap<IDiskInformation, DiskInformation>();

		// ControlParameters

		CreateMap<IControlParameterResponse, ControlParametersResponse>()
				.ForMember(dest => dest.Error, opt => opt.Ignore());

		// Readouts copy by name; ControlAction members use the switch converter registered next.
		CreateMap<IControlParameterReadout, ControlParameterReadout>();

		// Only the four listed actions map; any other value throws.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.ControlAction, ControlAction>()
				.ConvertUsing(ConvertControlAction);
		
		// Process
		CreateMap<Dordera.ProdCom.Types.Model.Device.ProcessStatus, ProcessStatus>()
			.ConvertUsing(ConvertProcessStatus);

		// Prepare offline

		CreateMap<IPrepareOfflineProgress, PrepareOfflineProgress>();

		// SOVD commands

		CreateMap<Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.Origins, Origins>()
				.ConvertUsing(ConvertOrigins);

		// A package may leave its texts out, and protobuf string fields reject null, so null becomes
		// an empty string.
		CreateMap<IUpdatePackageInfo, UpdatePackageInfo>()
				.ForMember(dest => dest.UpdatePackageId, opt => opt.MapFrom(src => src.UpdatePackageId ?? string.Empty))
				.ForMember(dest => dest.UpdateName, opt => opt.MapFrom(src => src.UpdateName ?? string.Empty))
				.ForMember(dest => dest.Notes, opt => opt.MapFrom(src => src.Notes ?? string.Empty))
				.ForMember(dest => dest.UserActivity, opt => opt.MapFrom(src => src.UserActivity ?? string.Empty))
				.ForMember(dest => dest.Preconditions, opt => opt.MapFrom(src => src.Preconditions ?? string.Empty))
				.ForMember(dest => dest.ExecutionConditions, opt => opt.MapFrom(src => src.ExecutionConditions ?? string.Empty));

		// Wraps a single package description as the response body; the package map above supplies
		// the empty-string defaults.
		CreateMap<IUpdatePackageInfo, SovdListAvailableUpdatePackagesResponse>()
				.ForMember(dest => dest.UpdatePackageInfo,
						opt => opt.MapFrom(src => src))
				.ForMember(dest => dest.Error,
					opt => opt.Ignore());

		// SovdExecuteVehiclePackage 

		CreateMap<Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecutePhase, ExecutePhase>()
			.ConvertUsing(ConvertExecutePhase);

		// Status names gain a Status prefix on the protobuf side, for example InProgress maps to
		// StatusInProgress.
		CreateMap<Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteStatusType, ExecuteStatusType>()
			.ConvertUsing(ConvertExecuteStatusType);

		// Each state gains a State prefix on the protobuf side; the full set of sixteen is listed
		// in ConvertExecuteState.
		CreateMap<Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState, ExecuteState>()
			.ConvertUsing(ConvertExecuteState);

		// Copied by name; its phase, status type and state members use the three converters above.
		CreateMap<IExecuteStatus, ExecuteStatus>();

		// The whole status object becomes the response's ExecuteStatus member.
		CreateMap<IExecuteStatus, SovdExecuteVehiclePackageResponse>()
				.ForMember(dest => dest.ExecuteStatus,
						opt => opt.MapFrom(src => src))
				.ForMember(dest => dest.Error,
					opt => opt.Ignore());

		// SovdGenerateVehicleReport

		CreateMap<IVehicleReport, VehicleReport>();

		// The whole report becomes the response's VehicleReport member; Error stays unset.
		CreateMap<IVehicleReport, SovdGenerateVehicleReportResponse>()
				.ForMember(dest => dest.VehicleReport,
						opt => opt.MapFrom(src => src))
				.ForMember(dest => dest.Error,
					opt => opt.Ignore());

		// SovdPushFiles

		CreateMap<Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushFileType, FilePushFileType>()
			.ConvertUsing(ConvertFilePushFileType);

		// Upload progress comes before the vehicle names the package, so a null id becomes an empty
		// string (protobuf string fields reject null).
		CreateMap<IFilePushStatus, FilePushStatus>()
				.ForMember(dest => dest.UpdatePackageId, opt => opt.MapFrom(src => src.UpdatePackageId ?? string.Empty));

		// The whole push status, including its empty-string package id default, becomes the
		// response's FilePushStatus member.
		CreateMap<IFilePushStatus, SovdPushFilesResponse>()
				.ForMember(dest => dest.FilePushStatus,
						opt => opt.MapFrom(src => src))
				.ForMember(dest => dest.Error,
					opt => opt.Ignore());

		// Ok and Nok gain a Cert prefix on the protobuf side; any other value throws.
		CreateMap<Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusEnum, CertificateStatusEnum>()
			.ConvertUsing(ConvertCertificateStatusEnum);

		// Additional info, status details and certificate status copy member by name.
		CreateMap<IAdditionalInfo, AdditionalInfo>();

		CreateMap<ICertificateStatusDetails, CertificateStatusDetails>();

		CreateMap<ICertificateStatus, CertificateStatus>();

		// The whole certificate status becomes the response's CertificateStatus member.
		CreateMap<ICertificateStatus, SovdGetCertificateStatusResponse>()
			.ForMember(dest => dest.CertificateStatus,
				opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.Error,
				opt => opt.Ignore());
  }

	/// <summary>
	/// Two-argument form of a ConvertUsing delegate: the destination argument is never read, and
	/// the result depends only on the source value; an origin other than Remote or Proximity throws
	/// with the value in the message.
	/// </summary>
	private static Origins ConvertOrigins(
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.Origins src,
			Origins dest)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.Origins.Remote => Origins.Remote,
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.Origins.Proximity =>
					Origins.Proximity,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}

	/// <summary>
	/// VehiclePackage and Artifact map to their namesakes; any other file type throws.
	/// </summary>
	private static FilePushFileType ConvertFilePushFileType(
		Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushFileType src,
		FilePushFileType dest)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushFileType.VehiclePackage => FilePushFileType.VehiclePackage,
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushFileType.Artifact =>
				FilePushFileType.Artifact,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}

	/// <summary>
	/// Adds the Phase prefix used by the protobuf enum, so Prepare becomes PhasePrepare; any other
	/// value throws.
	/// </summary>
	private static ExecutePhase ConvertExecutePhase(
		Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecutePhase src,
		ExecutePhase dest)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecutePhase.Prepare =>
				ExecutePhase.PhasePrepare,
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecutePhase.Execute =>
				ExecutePhase.PhaseExecute,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}

	/// <summary>
	/// Adds the Status prefix: Pending, InProgress, Failed and Completed map to StatusPending,
	/// StatusInProgress, StatusFailed and StatusCompleted.
	/// </summary>
	private static ExecuteStatusType ConvertExecuteStatusType(
		Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteStatusType src,
		ExecuteStatusType dest)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteStatusType.Pending => 
				ExecuteStatusType.StatusPending,
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteStatusType.InProgress =>
				ExecuteStatusType.StatusInProgress,
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteStatusType.Failed =>
				ExecuteStatusType.StatusFailed,
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteStatusType.Completed =>
				ExecuteStatusType.StatusCompleted,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}

	/// <summary>
	/// Maps each of the sixteen listed states to its State-prefixed counterpart, for example
	/// RollbackOk to StateRollbackOk; any state not listed throws.
	/// </summary>
	private static ExecuteState ConvertExecuteState(
		Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState src,
		ExecuteState dest)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Pending => 
				ExecuteState.StatePending,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Delivered =>
				ExecuteState.StateDelivered,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Registered =>
				ExecuteState.StateRegistered,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Downloading =>
				ExecuteState.StateDownloading,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Downloaded =>
				ExecuteState.StateDownloaded,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Preparing =>
				ExecuteState.StatePreparing,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Prepared =>
				ExecuteState.StatePrepared,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Executing =>
				ExecuteState.StateExecuting,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Installing =>
				ExecuteState.StateInstalling,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Deployed =>
				ExecuteState.StateDeployed,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Failed =>
				ExecuteState.StateFailed,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Skipped =>
				ExecuteState.StateSkipped,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.Scrapped =>
				ExecuteState.StateScrapped,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.RollingBack =>
				ExecuteState.StateRollingBack,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.RollbackOk =>
				ExecuteState.StateRollbackOk,
			
			Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.ExecuteState.RollbackFailed =>
				ExecuteState.StateRollbackFailed,
			
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}

	/// <summary>
	/// Maps Ok to CertOk and Nok to CertNok; any other value throws.
	/// </summary>
	private static CertificateStatusEnum ConvertCertificateStatusEnum(Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusEnum src, CertificateStatusEnum dest)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusEnum.Ok => CertificateStatusEnum.CertOk,
			Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusEnum.Nok => CertificateStatusEnum.CertNok,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}


	/// <summary>
	/// The four process states map to protobuf members of the same names; any other value throws.
	/// </summary>
	private ProcessStatus ConvertProcessStatus(Dordera.ProdCom.Types.Model.Device.ProcessStatus src, ProcessStatus dest)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Device.ProcessStatus.Unknown => ProcessStatus.Unknown,
			Dordera.ProdCom.Types.Model.Device.ProcessStatus.NotFound => ProcessStatus.NotFound,
			Dordera.ProdCom.Types.Model.Device.ProcessStatus.NotRunning => ProcessStatus.NotRunning,
			Dordera.ProdCom.Types.Model.Device.ProcessStatus.Running => ProcessStatus.Running,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}

	/// <summary>
	/// A null source returns whatever destination AutoMapper passed in. Otherwise a new response is
	/// built, its J1587 result is mapped from the same source, and the pre-programming result,
	/// post-programming result and Error are set only when ProgrammingResult is present; without it
	/// those three stay unset.
	/// </summary>
	private WriteNodeResponse ConvertJ1587WriteNodeResponse(
			IJ1587WriteNodeResponse src,
			WriteNodeResponse dest,
			ResolutionContext ctx)
	{
		if (src is null) {
			return dest;
		}

		dest = new WriteNodeResponse {
			Progress = (int)src.Progress,
			J1587 = ctx.Mapper.Map<J1587WriteNodeResult>(src),
		};

		if (src.ProgrammingResult is not null) {
			dest.PreProgrammingResult = ctx.Mapper.Map<ProgrammingResult>(src.ProgrammingResult.PreProgrammingResult);
			dest.PostProgrammingResult = ctx.Mapper.Map<ProgrammingResult>(src.ProgrammingResult.PostProgrammingResult);
			dest.Error = ctx.Mapper.Map<ProdComError>(src.ProgrammingResult.Error);
		}

		return dest;
	}

	/// <summary>
	/// Same steps as the J1587 converter, with the result placed in the Iso14229 member instead.
	/// </summary>
	private WriteNodeResponse ConvertIso14229WriteNodeResponse(
			IIso14229WriteNodeResponse src,
			WriteNodeResponse dest,
			ResolutionContext ctx)
	{
		if (src is null) {
			return dest;
		}

		dest = new WriteNodeResponse {
			Progress = (int)src.Progress,
			Iso14229 = ctx.Mapper.Map<Iso14229WriteNodeResult>(src),
		};

		if (src.ProgrammingResult is not null) {
			dest.PreProgrammingResult = ctx.Mapper.Map<ProgrammingResult>(src.ProgrammingResult.PreProgrammingResult);
			dest.PostProgrammingResult = ctx.Mapper.Map<ProgrammingResult>(src.ProgrammingResult.PostProgrammingResult);
			dest.Error = ctx.Mapper.Map<ProdComError>(src.ProgrammingResult.Error);
		}

		return dest;
	}

	/// <summary>
	/// Dispatches by runtime interface to the two protocol converters above; the Iso14229 case is
	/// tested first, so a source implementing both interfaces is mapped as Iso14229. Any other
	/// implementation throws.
	/// </summary>
	private WriteNodeResponse ConvertWriteNodeResponse(IWriteNodeResponse src, WriteNodeResponse dest, ResolutionContext ctx)
	{
		return src switch {
			null => dest,
			IIso14229WriteNodeResponse x => ctx.Mapper.Map<WriteNodeResponse>(x),
			IJ1587WriteNodeResponse x => ctx.Mapper.Map<WriteNodeResponse>(x),
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}

	/// <summary>
	/// The four control actions map to protobuf members of the same names; any other value throws.
	/// </summary>
	private ControlAction ConvertControlAction(Dordera.ProdCom.Types.Model.Parameter.ControlAction src, ControlAction dest, ResolutionContext ctx)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Parameter.ControlAction.ReturnControlToNode => 
				ControlAction.ReturnControlToNode,
			Dordera.ProdCom.Types.Model.Parameter.ControlAction.ResetToDefault =>
				ControlAction.ResetToDefault,
			Dordera.ProdCom.Types.Model.Parameter.ControlAction.FreezeCurrentState =>
				ControlAction.FreezeCurrentState,
			Dordera.ProdCom.Types.Model.Parameter.ControlAction.ShortTermAdjustment =>
				ControlAction.ShortTermAdjustment,
			_ => throw new ArgumentOutOfRangeException(nameof(src),
			    $"{src}")
		};
	}

	/// <summary>
	/// Output goes through ConvertValue, so a null value leaves Output unset. StatusByte is
	/// nullable and is cast only when present, because an explicit cast of an empty nullable
	/// throws; a status byte of 16 becomes 16u, and a missing one leaves the field at 0.
	/// </summary>
	private RoutineResult ConvertRoutineResult(
			IExecuteRoutineResponse src,
			RoutineResult dest,
			ResolutionContext ctx)
	{
		dest = new RoutineResult {
			Output = ctx.Mapper.Map<Value>(src.Value),
		};
		if (src.StatusByte is not null) {
			dest.StatusByte = (uint)src.StatusByte;
		}

		return dest;
	}

	/// <summary>
	/// A null matrix or null element list gives null; otherwise each element is converted through
	/// ConvertValue and added in the source's order.
	/// </summary>
	private MatrixValue ConvertMatrixValue(IMatrixValue src, MatrixValue dest, ResolutionContext ctx)
	{
		if (src?.ValueList == null) {
			return null;
		}
		var matrixValue = new MatrixValue();
		foreach (var value in src.ValueList) {
			matrixValue.ValueList.Add(ctx.Mapper.Map<Value>(value));
		}

		return matrixValue;
	}

	/// <summary>
	/// A missing string gives null rather than a StringValue holding an empty string.
	/// </summary>
	private StringValue ConvertStringValue(IStringValue src, StringValue dest, ResolutionContext ctx)
	{
		if (src?.Value == null) {
			return null;
		}
		return new StringValue {
			Value = src.Value
		};
	}

	/// <summary>
	/// A null node returns the passed-in destination. Otherwise the tests run J1587, then Iso14229,
	/// then J1939, and the source is mapped again through the matching per-protocol Node map; any
	/// other node type throws.
	/// </summary>
	private Node ConvertNode(INode src, Node dest, ResolutionContext ctx)
	{
		if (src is null) {
			return dest;
		}
		return src switch {
			IJ1587Node x => ctx.Mapper.Map<Node>(x),
			IIso14229Node x => ctx.Mapper.Map<Node>(x),
			IJ1939Node x => ctx.Mapper.Map<Node>(x),
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}

	/// <summary>
	/// Tough, Dongle and Tgw map one to one; any other value throws.
	/// </summary>
	private Vocom2Type ConvertVocom2Type(Dordera.ProdCom.Types.Model.Device.Vocom2Type src, Vocom2Type dest)
	{
		return src switch {
			Dordera.ProdCom.Types.Model.Device.Vocom2Type.Tough => Vocom2Type.Tough,
			Dordera.ProdCom.Types.Model.Device.Vocom2Type.Dongle => Vocom2Type.Dongle,
			Dordera.ProdCom.Types.Model.Device.Vocom2Type.Tgw => Vocom2Type.Tgw,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}

	/// <summary>
	/// Returning null when no state is known works together with the AllowNull on the response map,
	/// leaving the readout field unset; a known state is mapped through the enum-to-readout map,
	/// reusing the destination AutoMapper passed in.
	/// </summary>
	private VehiclePowerStateReadout ConvertVehiclePowerStateReadout(
			IVehiclePowerStateResponse src,
			VehiclePowerStateReadout dest,
			ResolutionContext ctx)
	{
		if (src.VehiclePowerState is null) {
			return null;
		}
		return ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState?, VehiclePowerStateReadout>(
				src.VehiclePowerState, dest);
	}

	/// <summary>
	/// Unknown, NotAvailable, Off and On map one to one; any other value throws.
	/// </summary>
	private VehiclePowerState ConvertVehiclePowerState(
			Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState src,
			VehiclePowerState dest,
			ResolutionContext ctx)
	{
		return src switch {
			Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState.Unknown =>
					VehiclePowerState.Unknown,
			Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState.NotAvailable =>
					VehiclePowerState.NotAvailable,
			Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState.Off => VehiclePowerState.Off,
			Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState.On => VehiclePowerState.On,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}
	/// <summary>
	/// Connected, Disconnected and Reconnecting map one to one; any other value throws.
	/// </summary>
	private ConnectionStatus ConvertConnectionStatus(
			Dordera.ProdCom.Types.Model.Connection.ConnectionStatus src,
			ConnectionStatus dest,
			ResolutionContext ctx)
	{
		return src switch {
			Dordera.ProdCom.Types.Model.Connection.ConnectionStatus.Connected => ConnectionStatus.Connected,
			Dordera.ProdCom.Types.Model.Connection.ConnectionStatus.Disconnected => ConnectionStatus.Disconnected,
			Dordera.ProdCom.Types.Model.Connection.ConnectionStatus.Reconnecting => ConnectionStatus.Reconnecting,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}

	/// <summary>
	/// Off, Fast and Slow map one to one; any other value throws.
	/// </summary>
	private FlashStatus ConvertFlashStatus(
			Dordera.ProdCom.Types.Model.Fault.FlashStatus src,
			FlashStatus dest,
			ResolutionContext ctx)
	{
		return src switch {
			Dordera.ProdCom.Types.Model.Fault.FlashStatus.Off => FlashStatus.Off,
			Dordera.ProdCom.Types.Model.Fault.FlashStatus.Fast => FlashStatus.Fast,
			Dordera.ProdCom.Types.Model.Fault.FlashStatus.Slow => FlashStatus.Slow,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}
	/// <summary>
	/// Pid, Ppid, Sid and Psid map one to one; any other value throws.
	/// </summary>
	private static J1587FaultType ConvertJ1587FaultType(Dordera.ProdCom.Types.Model.Fault.J1587FaultType src, J1587FaultType dest, ResolutionContext ctx)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Pid => J1587FaultType.Pid,
			Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Ppid => J1587FaultType.Ppid,
			Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Sid => J1587FaultType.Sid,
			Dordera.ProdCom.Types.Model.Fault.J1587FaultType.Psid => J1587FaultType.Psid,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
		};
	}

	/// <summary>
	/// The only renamed member is AP, which becomes Ap; Direct, Infra and Usb keep their names, and
	/// any other value throws.
	/// </summary>
	private Vocom2ConnectionType ConvertVocom2ConnectionType(
			Dordera.ProdCom.Types.Model.Device.Vocom2ConnectionType src,
			Vocom2ConnectionType dest,
			ResolutionContext ctx)
	{
		return src switch {
			Dordera.ProdCom.Types.Model.Device.Vocom2ConnectionType.AP => Vocom2ConnectionType.Ap,
			Dordera.ProdCom.Types.Model.Device.Vocom2ConnectionType.Direct => Vocom2ConnectionType.Direct,
			Dordera.ProdCom.Types.Model.Device.Vocom2ConnectionType.Infra => Vocom2ConnectionType.Infra,
			Dordera.ProdCom.Types.Model.Device.Vocom2ConnectionType.Usb => Vocom2ConnectionType.Usb,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}

	/// <summary>
	/// Basic, None, SeedAndKey and Ssl map one to one; any other value throws.
	/// </summary>
	private static AuthenticationMethod ConvertAuthenticationMethod(
			Dordera.ProdCom.Types.Model.Device.AuthenticationMethod src,
			AuthenticationMethod dest,
			ResolutionContext ctx)
	{
		return src switch
		{
			Dordera.ProdCom.Types.Model.Device.AuthenticationMethod.Basic => AuthenticationMethod.Basic,
			Dordera.ProdCom.Types.Model.Device.AuthenticationMethod.None => AuthenticationMethod.None,
			Dordera.ProdCom.Types.Model.Device.AuthenticationMethod.SeedAndKey => AuthenticationMethod.SeedAndKey,
			Dordera.ProdCom.Types.Model.Device.AuthenticationMethod.Ssl => AuthenticationMethod.Ssl,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}

	/// <summary>
	/// Undefined, Active, Inactive, InactiveHealed and VerifiedOk map one to one; any other value
	/// throws.
	/// </summary>
	private static TorronixFaultStatus ConvertTorronixFaultStatus(
			Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus src,
			TorronixFaultStatus dest,
			ResolutionContext ctx)
	{
		return src switch {
			Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus.Undefined => TorronixFaultStatus.Undefined,
			Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus.Active => TorronixFaultStatus.Active,
			Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus.Inactive => TorronixFaultStatus.Inactive,
			Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus.InactiveHealed => TorronixFaultStatus.InactiveHealed,
			Dordera.ProdCom.Types.Model.Fault.TorronixFaultStatus.VerifiedOk => TorronixFaultStatus.VerifiedOk,
			_ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
		};
	}

	/// <summary>
	/// Tests RP1210, then Vocom2, then SOVD, and sets only the matching field of a new AdapterInfo;
	/// an unsupported type throws with its simple type name in the message.
	/// </summary>
	private static AdapterInfo ConvertAdapterInfo(IAdapterInfo src, AdapterInfo dest, ResolutionContext ctx)
	{
		if (src is null) {
			return null;
		}

		var result = new AdapterInfo();
		
		switch (src) {
			case IGenericRp1210Info rp1210Info: {
				result.Rp1210Info = ctx.Mapper.Map<GenericRp1210Info>(rp1210Info);
				return result;
			}
			case IVocom2Info vocom2Info: {
				result.Vocom2Info = ctx.Mapper.Map<Vocom2Info>(vocom2Info);
				return result;
			}
			case ISovdInfo sovdInfo: {
				result.SovdInfo = ctx.Mapper.Map<SovdInfo>(sovdInfo);
				return result;
			}
			default:
				throw new ArgumentOutOfRangeException(nameof(src), "Unsupported AdapterInfo " + src.GetType().Name);
		}
	}

	/// <summary>
	/// A null array or null element list gives null; otherwise each element is converted through
	/// ConvertValue and added in order.
	/// </summary>
	private static ArrayValue ConvertArrayValue(IArrayValue src, ArrayValue dest, ResolutionContext ctx)
	{
		if (src?.ValueList == null) {
			return null;
		}

		var arrayValue = new ArrayValue();
		if (src.ValueList is not null) {
			foreach (var value in src.ValueList) {
				arrayValue.ValueList.Add(ctx.Mapper.Map<Value>(value));
			}
		}

		return arrayValue;
	}

	/// <summary>
	/// Unlike arrays and matrices, a non-null axis with a null element list gives an empty
	/// AxisValue rather than null.
	/// </summary>
	private static AxisValue ConvertAxisValue(IAxisValue src, AxisValue dest, ResolutionContext ctx)
	{
		if (src is null) {
			return null;
		}

		dest = new AxisValue();

		if (src.ValueList is null) {
			return dest;
		}

		foreach (var value in src.ValueList) {
			dest.ValueList.Add(ctx.Mapper.Map<Value>(value));
		}

		return dest;
	}

	/// <summary>
	/// A blob with no bytes gives an empty BlobValue, whose Value stays at the protobuf default of
	/// empty bytes; otherwise the bytes are copied through the byte array map.
	/// </summary>
	private static BlobValue ConvertBlobValue(IBlobValue src, BlobValue dest, ResolutionContext ctx)
	{
		if (src is null) {
			return null;
		}

		dest = new BlobValue();
		if (src.Value is null) {
			return dest;
		}
		dest.Value = ctx.Mapper.Map<ByteString>(src.Value);

		return dest;
	}

	/// <summary>
	/// Keeps the key and converts only the value, so a null value comes out as a null Value under
	/// the same key.
	/// </summary>
	private static KeyValuePair<string, Value> ConvertStructItem(KeyValuePair<string, IValue> src, KeyValuePair<string, Value> dest, ResolutionContext ctx)
	{
		var value = ctx.Mapper.Map<Value>(src.Value);

		return new KeyValuePair<string, Value>(src.Key, value);
	}

	/// <summary>
	/// A null source list returns the destination unchanged, which may itself be null. An existing
	/// destination is appended to rather than replaced, and items that map to null are skipped, so
	/// three source items where the second maps to null give two added items.
	/// </summary>
	private static RepeatedField<TDest> ConvertList<TSrc,TDest>(IReadOnlyList<TSrc> src, RepeatedField<TDest> dest, ResolutionContext ctx)
	{
		if (src is null) {
			return dest;
		}

		dest ??= new RepeatedField<TDest>();
		foreach (var value in src) {
			TDest destValue = ctx.Mapper.Map<TSrc,TDest>(value);
			if (destValue is not null) {
				dest.Add(destValue);
			}
		}
		return dest;
	}

	/// <summary>
	/// A null date returns the passed-in destination. Otherwise the text has an abbreviated day
	/// name, a comma, day, abbreviated month, four-digit year, 24-hour time with seven fractional
	/// digits and a UTC offset; the invariant culture keeps day and month names in English on every
	/// machine.
	/// </summary>
	private static string ConvertDateTime(DateTime? src, string dest, ResolutionContext ctx)
	{
		if (src is not {} sourceDate) {
			return dest;
		}

		return sourceDate
				.ToString(
						"ddd',' dd MMM yyyy HH':'mm':'ss'.'fffffff zzzz",
						CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Extended data, status, node identifier and status byte are set for every fault kind before
	/// the type switch. An Iso14229 fault also gets a new snapshot container filled from its mapped
	/// snapshot list, a J1587 fault gets its freeze frame, and a J1939 fault gets only its
	/// identifier; any other type throws with its full type name.
	/// </summary>
	private static Fault ConvertFault(IFault src, Fault dest, ResolutionContext ctx)
	{
		if (src is null) {
			return dest;
		}

		dest = new Fault();

		dest.ExtendedData = ctx.Mapper.Map<FaultExtendedData>(src.ExtendedData);
		dest.TorronixFaultStatus = ctx.Mapper.Map<TorronixFaultStatus>(src.TorronixFaultStatus);
		dest.NodeIdentifier = ctx.Mapper.Map<NodeIdentifier>(src.NodeIdentifier);
		dest.StatusByte = ctx.Mapper.Map<FaultStatusByte>(src.StatusByte);

		switch (src) {
		case IIso14229Fault iso14229Fault: {
				dest.Iso14229FaultIdentifier = ctx.Mapper.Map<Iso14229FaultIdentifier>(iso14229Fault.Identifier);

				dest.Iso14229FaultSnapshot = new Iso14229FaultSnapshot();
				dest.Iso14229FaultSnapshot.Snapshots.AddRange(ctx.Mapper.Map<List<Iso14229FaultSnapshotData>>(iso14229Fault.Snapshots));

				return dest;
			}

		case IJ1587Fault j1587Fault: {
				dest.J1587FaultIdentifier = ctx.Mapper.Map<J1587FaultIdentifier>(j1587Fault.Identifier);
				dest.J1587FaultFreezeFrame = ctx.Mapper.Map<J1587FaultFreezeFrame>(j1587Fault.FreezeFrame);

				return dest;
			}

		case IJ1939Fault j1939Fault: {
				dest.J1939FaultIdentifier = ctx.Mapper.Map<J1939FaultIdentifier>(j1939Fault.Identifier);
				return dest;
			}

		default: {
				throw new ArgumentOutOfRangeException(src.GetType().FullName);
			}
		}
	}

	/// <summary>
	/// Sets only the J1587, Iso14229 or J1939 member, tested in that order; any other identifier
	/// type throws with its full type name.
	/// </summary>
	private static NodeIdentifier ConvertNodeIdentifier(INodeIdentifier src, NodeIdentifier dest, ResolutionContext ctx)
	{
		if (src is null) {
			return null;
		}

		var result = new NodeIdentifier();
		
		switch (src) {
			case IJ1587NodeIdentifier x: {
				result.J1587 = ctx.Mapper.Map<J1587NodeIdentifier>(x);
				return result;
			}
			case IIso14229NodeIdentifier x: {
				result.Iso14229 = ctx.Mapper.Map<Iso14229NodeIdentifier>(x);
				return result;
			}
			case IJ1939NodeIdentifier x: {
				result.J1939 = ctx.Mapper.Map<J1939NodeIdentifier>(x);
				return result;
			}
			default:
				throw new ArgumentOutOfRangeException(src.GetType().FullName);
		}
	}

	/// <summary>
	/// Reuses the passed-in destination when there is one, so only the sub-field for the runtime
	/// protocol is overwritten and the others keep what they held; any other speed type throws.
	/// </summary>
	private static ConnectionSpeed ConvertConnectionSpeed(IConnectionSpeed src, ConnectionSpeed dest, ResolutionContext ctx)
	{
		if (src is null) {
			return dest;
		}

		dest ??= new ConnectionSpeed();

		switch (src) {
		case IIso14229ConnectionSpeed iso14229ConnectionSpeed: {
				dest.Iso14229ConnectionSpeed = ctx.Mapper.Map<Iso14229ConnectionSpeed>(iso14229ConnectionSpeed);

				return dest;
			}

		case IJ1587ConnectionSpeed j1587ConnectionSpeed: {
				dest.J1587ConnectionSpeed = ctx.Mapper.Map<J1587ConnectionSpeed>(j1587ConnectionSpeed);

				return dest;
			}

		case IJ1939ConnectionSpeed j1939ConnectionSpeed: {
				dest.J1939ConnectionSpeed = ctx.Mapper.Map<J1939ConnectionSpeed>(j1939ConnectionSpeed);

				return dest;
			}

		default: {
				throw new ArgumentOutOfRangeException(nameof(src));
			}
		}
	}

	/// <summary>
	/// A code identifier fills Code, PID and PPID identifiers fill their field from Number, and a
	/// PGN identifier builds a nested message holding both Pgn and Spn; any other type throws.
	/// </summary>
	private static ParameterIdentifier ConvertParameterIdentifier(IParameterIdentifier src, ParameterIdentifier dest, ResolutionContext ctx)
	{
		if (src is null) {
			return null;
		}

		var result = new ParameterIdentifier();
		
		switch (src) {
			case ICodeParameterIdentifier x: {
				result.Code = x.Code;
				return result;
			}
			case IPidParameterIdentifier x: {
				result.Pid = x.Number;
				return result;
			}
			case IPpidParameterIdentifier x: {
				result.Ppid = x.Number;
				return result;
			}
			case IPgnParameterIdentifier x: {
				result.Pgn = new PgnParameterIdentifier {
					Pgn = x.Pgn,
					Spn = x.Spn
				};
				return result;
			}

			default:
				throw new ArgumentOutOfRangeException(src.GetType().FullName);
		}
	}

	/// <summary>
	/// The cases are tested in the order listed, so a value implementing more than one interface
	/// takes the first match; each case maps the source again through its type's map and sets only
	/// that field of the new Value, and any unknown type throws with its full type name.
	/// </summary>
	private static Value ConvertValue(IValue src, Value value, ResolutionContext ctx)
	{
		if (src is null) {
			return null;
		}

		var result = new Value();

		switch (src) {
			case IArrayValue x: {
				result.Array = ctx.Mapper.Map<ArrayValue>(x);
				return result;
			}

			case IAxisValue x: {
				result.Axis = ctx.Mapper.Map<AxisValue>(x);
				return result;
			}

			case IBitfieldValue x: {
				result.Bitfield = ctx.Mapper.Map<BitfieldValue>(x);
				return result;
			}

			case IBlobValue x: {
				result.Blob = ctx.Mapper.Map<BlobValue>(x);
				return result;
			}

			case IBoolValue x: {
				result.Bool = ctx.Mapper.Map<BoolValue>(x);
				return result;
			}

			case IEnumValue x: {
				result.Enum = ctx.Mapper.Map<EnumValue>(x);
				return result;
			}

			case IMatrixValue x: {
				result.Matrix = ctx.Mapper.Map<MatrixValue>(x);
				return result;
			}

			case ISByteValue x: {
				result.Sbyte = ctx.Mapper.Map<SByteValue>(x);
				return result;
			}

			case IByteValue x: {
				result.Byte = ctx.Mapper.Map<ByteValue>(x);
				return result;
			}

			case IUShortValue x: {
				result.Ushort = ctx.Mapper.Map<UShortValue>(x);
				return result;
			}

			case IShortValue x: {
				result.Short = ctx.Mapper.Map<ShortValue>(x);
				return result;
			}

			case IUIntegerValue x: {
				result.Uinteger = ctx.Mapper.Map<UIntegerValue>(x);
				return result;
			}

			case IIntegerValue x: {
				result.Integer = ctx.Mapper.Map<IntegerValue>(x);
				return result;
			}

			case IULongValue x: {
				result.Ulong = ctx.Mapper.Map<ULongValue>(x);
				return result;
			}

			case ILongValue x: {
				result.Long = ctx.Mapper.Map<LongValue>(x);
				return result;
			}

			case IFloatValue x: {
				result.Float = ctx.Mapper.Map<FloatValue>(x);
				return result;
			}

			case IDoubleValue x: {
				result.Double = ctx.Mapper.Map<DoubleValue>(x);
				return result;
			}

			case IStringValue x: {
				result.String = ctx.Mapper.Map<StringValue>(x);
				return result;
			}

			case IStructValue x: {
				result.Struct = ctx.Mapper.Map<StructValue>(x);
				return result;
			}

			default: {
				throw new ArgumentOutOfRangeException(src.GetType().FullName);
			}
		}
	}
}

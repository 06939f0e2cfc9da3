/*
 * Converts protobuf-generated messages and enums into the domain model types, with every map
 * registered in the constructor and run later by whichever mapper is built from this profile.
 * Plain messages map member by member, some with renamed or ignored members. Each oneof wrapper
 * (node, identifiers, value, adapter, connection mode and speed, routine, parameter identifier,
 * package request, write input) goes through a converter method that switches on the populated
 * case and calls back into the mapper for the inner message, so it depends on the per-type maps
 * registered beside it. Enums are translated by explicit switches that throw
 * ArgumentOutOfRangeException on anything unlisted. Repeated enum fields are folded into one value
 * by OR-ing the mapped elements. The profile declares no fields and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Model.Disk;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.File;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Product;
using Dordera.ProdCom.Types.Model.Routine;
using Dordera.ProdCom.Types.Model.Software;
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;
using Dordera.ProdCom.Types.Model.Value;
using Dordera.ProdCom.Types.Model.Vswd;
using ICertificateStatus = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.ICertificateStatus;
using ICertificateStatusDetails = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.ICertificateStatusDetails;
using IOperation = Dordera.ProdCom.Types.Model.Vswd.IOperation;
using VehiclePowerState = Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState;
using IIdentifyProductReadout = Dordera.ProdCom.Types.Model.Product.IIdentifyProductReadout;
using AdditionalInfo = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.AdditionalInfo;
using CertificateStatus = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatus;
using CertificateStatusDetails = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusDetails;
using ProductType = Dordera.ProdCom.Types.Model.Product.ProductType;

namespace Dordera.ProdCom.Proto.AutoMapper.Profiles;

// Inside the namespace these names mean the domain types, not the generated ones of Dordera.ProdCom.Proto.
using AdapterType = Dordera.ProdCom.Types.Model.Device.AdapterType;
using CertificateStatusEnum = Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusEnum;
using ConnectionType = Dordera.ProdCom.Types.Model.Connection.ConnectionType;
using FaultReadoutType = Dordera.ProdCom.Types.Model.Fault.FaultReadoutType;
using FilePushFileType = Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushFileType;
using J1587FaultType = Dordera.ProdCom.Types.Model.Fault.J1587FaultType;
using NodeResetType = Dordera.ProdCom.Types.Model.Node.NodeResetType;
using ProductType = Dordera.ProdCom.Types.Model.Product.ProductType;
using ReadParameterType = Dordera.ProdCom.Types.Model.Parameter.ReadParameterType;
using VehiclePowerState = Dordera.ProdCom.Types.Model.Parameter.VehiclePowerState;

    /// <summary>
    /// AutoMapper profile that configures mappings from protobuf-generated Proto model types to DORDERA ProdCom domain types.
    /// </summary>
    public class ProtoToDorderaProfile : Profile
    {
        /// <summary>
        /// Only registers maps here; the converter methods below run later, each time a mapper
        /// built from this configuration meets a matching source and destination pair.
        /// </summary>
        public ProtoToDorderaProfile()
        {
            // The explicit switch in ConvertVehiclePowerState means a power state without a listed
            // counterpart throws instead of being carried across as a bare number.
            this.CreateMap<Proto.VehiclePowerState, VehiclePowerState>().ConvertUsing(ConvertVehiclePowerState);
            // Proto.Node is a oneof wrapper; ConvertNode reads which case is set and maps the
            // inner message to the concrete node class, relying on the three node maps registered
            // next.
            this.CreateMap<Proto.Node, Types.Model.Node.INode>().ConvertUsing(ConvertNode);
            // NodeTemplateDocumentNumber is ignored, so it is not filled from the message and
            // keeps whatever the new node object holds.
            this.CreateMap<Proto.Iso14229Node, IIso14229Node, Types.Model.Node.Iso14229Node>()
                .ForMember(dest => dest.NodeTemplateDocumentNumber, opt => opt.Ignore());

            // Besides the template document number, SubHardwareList is ignored, so a mapped J1587
            // node never carries sub-hardware from the message.
            this.CreateMap<Proto.J1587Node, IJ1587Node, Types.Model.Node.J1587Node>()
                .ForMember(dest => dest.NodeTemplateDocumentNumber, opt => opt.Ignore())
                .ForMember(dest => dest.SubHardwareList, opt => opt.Ignore());

            // Seven members are named explicitly from same-named sources and seven are ignored:
            // template document number, sub-hardware, data list, complementary software, main
            // software, main hardware and product identifier, so a mapped J1939 node holds only
            // identity and descriptive fields.
            this.CreateMap<Proto.J1939Node, IJ1939Node, Types.Model.Node.J1939Node>()
                .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.NodeIdentifier))
                .ForMember(dest => dest.PartNumber, opt => opt.MapFrom(src => src.PartNumber))
                .ForMember(dest => dest.SerialNumber, opt => opt.MapFrom(src => src.SerialNumber))
                .ForMember(dest => dest.Location, opt => opt.MapFrom(src => src.Location))
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type))
                .ForMember(dest => dest.ManufacturerName, opt => opt.MapFrom(src => src.ManufacturerName))
                .ForMember(dest => dest.SoftwareIdentification, opt => opt.MapFrom(src => src.SoftwareIdentification))
                .ForMember(dest => dest.NodeTemplateDocumentNumber, opt => opt.Ignore())
                .ForMember(dest => dest.SubHardwareList, opt => opt.Ignore())
                .ForMember(dest => dest.DataList, opt => opt.Ignore())
                .ForMember(dest => dest.ComplementarySoftwareList, opt => opt.Ignore())
                .ForMember(dest => dest.MainSoftware, opt => opt.Ignore())
                .ForMember(dest => dest.MainHardware, opt => opt.Ignore())
                .ForMember(dest => dest.ProductIdentifier, opt => opt.Ignore());

            // Nested node parts (software, hardware, product and chassis identifiers) map with no
            // custom steps, so their members pair up by name; a renamed member on either side
            // needs an explicit ForMember here.
            this.CreateMap<Proto.Software, Types.Model.Node.ISoftware, Types.Model.Node.Software>();
            this.CreateMap<Proto.Hardware, Types.Model.Node.IHardware, Types.Model.Node.Hardware>();
            this.CreateMap<Proto.ProductIdentifier, IProductIdentifier, Types.Model.Node.ProductIdentifier>();
            this.CreateMap<Proto.ChassisIdentifier, IChassisIdentifier, Types.Model.Node.ChassisIdentifier>();

            // Both identifier members are named explicitly so they go through the maps registered
            // for their member types rather than being left to name matching alone.
            this.CreateMap<Proto.InconsistentProductInformation, IInconsistentProductInformation, Types.Model.Product.InconsistentProductInformation>()
                .ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.NodeIdentifier))
                .ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src.ProductIdentifier));

            // The readout maps with no custom steps; the response map below fills its
            // IdentifyProductReadout member through it.
            this.CreateMap<Proto.IdentifyProductReadout, IIdentifyProductReadout, Types.Model.Product.IdentifyProductReadout>();
            this.CreateMap<Proto.IdentifyProductResponse, Types.Services.ProductService.IIdentifyProductResponse, Types.Services.ProductService.IdentifyProductResponse>()
                .ForMember(dest => dest.IdentifyProductReadout, opt => opt.MapFrom(src => src.IdentifyProductReadout));

            // The power state is taken from the nested readout message and then passes through
            // ConvertVehiclePowerState, so an unlisted state makes the whole response mapping
            // throw.
            this.CreateMap<Proto.ReadVehiclePowerStateResponse, Types.Services.ProductService.IVehiclePowerStateResponse, Types.Services.ProductService.VehiclePowerStateResponse>()
                .ForMember(dest => dest.VehiclePowerState, opt => opt.MapFrom(src => src.VehiclePowerStateReadout.VehiclePowerState));
            // No converter is given, so unlike the switch-based enums in this profile this pair
            // uses AutoMapper's built-in enum handling.
            this.CreateMap<Proto.ProductType, ProductType>();
            // ConvertNodeIdentifier dispatches on the populated case; unlike the adapter and
            // parameter identifier wrappers, an empty wrapper throws here rather than yielding
            // null.
            this.CreateMap<Proto.NodeIdentifier, Types.Model.Node.INodeIdentifier>().ConvertUsing(ConvertNodeIdentifier);
            this.CreateMap<Proto.Iso14229NodeIdentifier, IIso14229NodeIdentifier, Types.Model.Node.Iso14229NodeIdentifier>();
            this.CreateMap<Proto.J1587NodeIdentifier, IJ1587NodeIdentifier, Types.Model.Node.J1587NodeIdentifier>();
            this.CreateMap<Proto.J1939NodeIdentifier, IJ1939NodeIdentifier, Types.Model.Node.J1939NodeIdentifier>();
            // ConvertFaultIdentifier chooses between the three fault identifier kinds registered
            // after it; an empty wrapper throws.
            this.CreateMap<Proto.FaultIdentifier, IFaultIdentifier>().ConvertUsing(ConvertFaultIdentifier);
            this.CreateMap<Proto.J1587FaultIdentifier, IJ1587FaultIdentifier, Types.Model.Fault.J1587FaultIdentifier>();
            this.CreateMap<Proto.J1939FaultIdentifier, IJ1939FaultIdentifier, Types.Model.Fault.J1939FaultIdentifier>();
            // The ISO 14229 fault identifier is built by hand in ConvertIso14229FaultIdentifier so
            // FailureTypeByte can be range-checked before narrowing to a byte.
            this.CreateMap<Proto.Iso14229FaultIdentifier, IIso14229FaultIdentifier,
                    Types.Model.Fault.Iso14229FaultIdentifier>()
                .ConvertUsing(ConvertIso14229FaultIdentifier);
            // Goes through ConvertJ1587FaultType, which accepts only Ppid, Pid, Psid and Sid.
            this.CreateMap<Proto.J1587FaultType, Types.Model.Fault.J1587FaultType>().ConvertUsing(ConvertJ1587FaultType);
            this.CreateMap<Proto.NodeName, INodeName, Types.Model.Node.NodeName>();
            this.CreateMap<Proto.Header, Types.Services.ProductService.IHeader, Types.Services.ProductService.Header>();
            // ConvertAdapter returns null when no adapter case is set, so callers must allow a
            // missing adapter.
            this.CreateMap<Proto.Adapter, IAdapter>().ConvertUsing(ConvertAdapter);
            this.CreateMap<Proto.Vocom2Type, Types.Model.Device.Vocom2Type>().ConvertUsing(ConvertVocom2Type);
            // AdapterType is not read from the message; the map itself fixes it, so every
            // Vocom2Adapter mapped here reports AdapterType.Vocom2.
            this.CreateMap<Proto.Vocom2Adapter, IVocom2Adapter, Types.Model.Device.Vocom2Adapter>()
                .ForMember(dest => dest.AdapterType, opt => opt.MapFrom(src => AdapterType.Vocom2));

            // As with the Vocom2 map, the adapter kind comes from which message was mapped: always
            // AdapterType.Sovd here.
            this.CreateMap<Proto.SovdAdapter, ISovdAdapter, Types.Model.Device.SovdAdapter>()
                .ForMember(dest => dest.AdapterType, opt => opt.MapFrom(src => AdapterType.Sovd));

            // Every generic RP1210 adapter comes out with AdapterType.GenericRp1210 regardless of
            // message content.
            this.CreateMap<Proto.GenericRp1210Adapter, IGenericRp1210Adapter, Types.Model.Device.GenericRp1210Adapter>()
                .ForMember(dest => dest.AdapterType, opt => opt.MapFrom(src => AdapterType.GenericRp1210));

            // The repeated-field map folds all elements into one FaultReadoutType by OR-ing them,
            // each element going through the single-value map on the next line; an empty list
            // gives the default value.
            this.CreateMap<RepeatedField<Proto.FaultReadoutType>, Types.Model.Fault.FaultReadoutType>().ConvertUsing(ConvertFaultReadoutTypes);
            this.CreateMap<Proto.FaultReadoutType, Types.Model.Fault.FaultReadoutType>().ConvertUsing(ConvertFaultReadoutType);
            // ConvertParameterIdentifier relies on the Code, Pid and Ppid maps below to wrap the
            // bare string and int values of the oneof.
            this.CreateMap<Proto.ParameterIdentifier, IParameterIdentifier>().ConvertUsing(ConvertParameterIdentifier);
            // These three maps build identifier objects through their constructors; Pid and Ppid
            // both start from int and are told apart only by the destination type the caller
            // requests.
            this.CreateMap<string, ICodeParameterIdentifier, CodeParameterIdentifier>().ConvertUsing(src => new CodeParameterIdentifier(src));
            this.CreateMap<int, IPidParameterIdentifier, PidParameterIdentifier>().ConvertUsing(src => new PidParameterIdentifier(src));
            this.CreateMap<int, IPpidParameterIdentifier, PpidParameterIdentifier>().ConvertUsing(src => new PpidParameterIdentifier(src));
            this.CreateMap<Proto.PgnParameterIdentifier, IPgnParameterIdentifier, Types.Model.Parameter.PgnParameterIdentifier>();
            // A sequence of read parameter types becomes a single combined value through
            // ConvertParameterType.
            this.CreateMap<IEnumerable<Proto.ReadParameterType>, ReadParameterType>().ConvertUsing(ConvertParameterType);
            // WriteNodeInput is constructed by ConstructWriteNodeInput, which needs the
            // programming package up front, so no member-by-member mapping applies to it.
            this.CreateMap<Proto.WriteNodeInput, Types.Model.Node.IWriteNodeInput, Types.Model.Node.WriteNodeInput>().ConvertUsing(ConstructWriteNodeInput);
            this.CreateMap<Proto.WriteParametersResponse, Types.Services.ProductService.IWriteParameterResponse, Types.Services.ProductService.WriteParameterResponse>();
            this.CreateMap<Proto.WriteParameterError,IWriteParameterError, Types.Model.Parameter.WriteParameterError>();
            // The presence check keeps "not sent" distinct from false: an absent field maps to
            // null, while a field sent as false maps to false.
            this.CreateMap<Proto.Iso14229NodeProgrammingPackage, IIso14229NodeProgrammingPackage, Types.Model.Software.Iso14229NodeProgrammingPackage>()
                .ForMember(dest => dest.ForceCanProgramming, opt => opt.MapFrom(src => src.HasForceCanProgramming ? src.ForceCanProgramming : (bool?)null));
            // The source member is SoftwarePackageReferenceList and the destination
            // SoftwarePackageReferences, so name matching alone would not pair them.
            this.CreateMap<Proto.J1587NodeProgrammingPackage, IJ1587NodeProgrammingPackage, Types.Model.Software.J1587NodeProgrammingPackage>()
                .ForMember(dest => dest.SoftwarePackageReferences, opt => opt.MapFrom(src => src.SoftwarePackageReferenceList));
            // These three maps let a concrete proto node be mapped straight to INode by forwarding
            // to its concrete node map. The ISO 14229 one uses ConstructUsing, so AutoMapper
            // builds the destination this way and still applies member mapping for this pair,
            // whereas the J1587 and J1939 ones use ConvertUsing and return the forwarded result as
            // it is.
            this.CreateMap<Proto.Iso14229Node, Types.Model.Node.INode>()
                .ConstructUsing((src, ctx) => ctx.Mapper.Map<Types.Model.Node.Iso14229Node>(src));
            this.CreateMap<Proto.J1587Node, Types.Model.Node.INode>()
                .ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<Types.Model.Node.J1587Node>(src));
            this.CreateMap<Proto.J1939Node, Types.Model.Node.INode>()
                .ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<Types.Model.Node.J1939Node>(src));
            // Parameter inputs map with no custom steps; identifier, type and value members inside
            // them go through the dispatchers registered in this profile.
            this.CreateMap<Proto.ReadParameterInput, Types.Model.Parameter.IReadParameterInput, Types.Model.Parameter.ReadParameterInput>();
            this.CreateMap<Proto.WriteParameterInput, Types.Model.Parameter.IWriteParameterInput, Types.Model.Parameter.WriteParameterInput>();
            this.CreateMap<Proto.MonitorParameterInput, IMonitorParameterInput, Types.Model.Parameter.MonitorParameterInput>();
            // ToArray copies the bytes out of the immutable ByteString, so the domain array does
            // not share storage with the message.
            this.CreateMap<ByteString, byte[]>().ConvertUsing(src => src.ToArray());
            // ConvertRoutineSpecification accepts only the ISO 14229 and J1587 architectures; any
            // other case throws.
            this.CreateMap<Proto.RoutineInput, IRoutineSpecification>().ConvertUsing(ConvertRoutineSpecification);
            // Doid is renamed to DiagnosticObjectIdentifier and ControlOptionRecord becomes Value;
            // the rest pair by name.
            this.CreateMap<Proto.Iso14229RoutineInput, IIso14229RoutineSpecification, Types.Model.Routine.Iso14229RoutineSpecification>()
                .ForMember(dest => dest.DiagnosticObjectIdentifier, opt => opt.MapFrom(src => src.Doid))
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.ControlOptionRecord));
            // Pcmd is named explicitly so it passes through ConvertPcmd on its way to PcmdType.
            this.CreateMap<Proto.J1587RoutineInput, IJ1587RoutineSpecification, Types.Model.Routine.J1587RoutineSpecification>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.ControlOptionRecord))
                .ForMember(dest => dest.Pcmd, opt => opt.MapFrom(src => src.Pcmd));
            // Only the six listed commands convert; anything else throws.
            this.CreateMap<Proto.PCmd, PcmdType>().ConvertUsing(ConvertPcmd);
            // ConvertValue dispatches on the value case and returns null when none is set.
            this.CreateMap<Proto.Value, IValue>().ConvertUsing(ConvertValue);
            this.CreateMap<Proto.ArrayValue, IArrayValue, Types.Model.Value.ArrayValue>();
            this.CreateMap<Proto.AxisValue, IAxisValue, Types.Model.Value.AxisValue>();
            // Keeps count and order of the repeated field; each element goes through ConvertValue,
            // so an element with no case set becomes a null entry in the list.
            this.CreateMap<RepeatedField<Proto.Value>, IReadOnlyList<IValue>>().ConvertUsing(ConvertRepeatedFieldOfValueToValueList);
            this.CreateMap<Proto.BitfieldValue, IBitfieldValue, Types.Model.Value.BitfieldValue>();
            // The blob bytes are copied out with ToArray rather than left to default conversion.
            this.CreateMap<Proto.BlobValue, IBlobValue, Types.Model.Value.BlobValue>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value.ToArray()));
            this.CreateMap<Proto.BoolValue, IBoolValue, Types.Model.Value.BoolValue>();
            this.CreateMap<Proto.EnumValue, IEnumValue, Types.Model.Value.EnumValue>();
            this.CreateMap<Proto.MatrixValue, IMatrixValue, Types.Model.Value.MatrixValue>();
            this.CreateMap<Proto.StringValue, IStringValue, Types.Model.Value.StringValue>();
            this.CreateMap<Proto.StructValue, IStructValue, Types.Model.Value.StructValue>();
            this.CreateMap<Proto.SByteValue, ISByteValue, Types.Model.Value.SByteValue>();
            this.CreateMap<Proto.ByteValue, IByteValue, Types.Model.Value.ByteValue>();
            this.CreateMap<Proto.UShortValue, IUShortValue, Types.Model.Value.UShortValue>();
            this.CreateMap<Proto.ShortValue, IShortValue, Types.Model.Value.ShortValue>();
            this.CreateMap<Proto.UIntegerValue, IUIntegerValue, Types.Model.Value.UIntegerValue>();
            this.CreateMap<Proto.IntegerValue, IIntegerValue, Types.Model.Value.IntegerValue>();
            this.CreateMap<Proto.ULongValue, IULongValue, Types.Model.Value.ULongValue>();
            this.CreateMap<Proto.LongValue, ILongValue, Types.Model.Value.LongValue>();
            this.CreateMap<Proto.FloatValue, IFloatValue, Types.Model.Value.FloatValue>();
            this.CreateMap<Proto.DoubleValue, IDoubleValue, Types.Model.Value.DoubleValue>();
            // ConvertConnectionSpeed dispatches to the three speed kinds below; an empty wrapper
            // throws.
            this.CreateMap<Proto.ConnectionSpeed, IConnectionSpeed>().ConvertUsing(ConvertConnectionSpeed);
            this.CreateMap<Proto.Iso14229ConnectionSpeed, IIso14229ConnectionSpeed, Types.Model.Connection.Iso14229ConnectionSpeed>();
            this.CreateMap<Proto.J1587ConnectionSpeed, IJ1587ConnectionSpeed, Types.Model.Connection.J1587ConnectionSpeed>();
            this.CreateMap<Proto.J1939ConnectionSpeed, IJ1939ConnectionSpeed, Types.Model.Connection.J1939ConnectionSpeed>();
            // ConvertConnectionMode dispatches to the four mode kinds below; a null wrapper gives
            // back the existing destination.
            this.CreateMap<Proto.ConnectionMode, Types.Model.Connection.IConnectionMode>().ConvertUsing(ConvertConnectionMode);
            this.CreateMap<Proto.TorronixGroupConnectionMode, Types.Model.Connection.ITorronixGroupConnectionMode, Types.Model.Connection.TorronixGroupConnectionMode>();
            this.CreateMap<Proto.NonTorronixGroupConnectionMode, Types.Model.Connection.INonTorronixGroupConnectionMode, Types.Model.Connection.NonTorronixGroupConnectionMode>();
            this.CreateMap<Proto.StandaloneTorronixGroupConnectionMode, Types.Model.Connection.IStandaloneTorronixGroupConnectionMode, Types.Model.Connection.StandaloneTorronixGroupConnectionMode>();
            this.CreateMap<Proto.StandaloneNonTorronixGroupConnectionMode, Types.Model.Connection.IStandaloneNonTorronixGroupConnectionMode, Types.Model.Connection.StandaloneNonTorronixGroupConnectionMode>();
            // Uses the protobuf Duration's own conversion to TimeSpan.
            this.CreateMap<Duration, TimeSpan>().ConvertUsing(src => src.ToTimeSpan());
            // No converter, so this enum pair uses AutoMapper's built-in enum handling rather than
            // a throwing switch.
            this.CreateMap<Proto.AuthenticationMethod, Types.Model.Device.AuthenticationMethod>();
            // The switch-based converters for these three enums throw on any value without a
            // listed counterpart.
            this.CreateMap<Proto.ConnectionType, Types.Model.Connection.ConnectionType>().ConvertUsing(ConvertConnectionType);
            this.CreateMap<Proto.NodeResetType, Types.Model.Node.NodeResetType>().ConvertUsing(ConvertNodeResetType);
            this.CreateMap<Proto.ReadParameterType, Types.Model.Parameter.ReadParameterType>().ConvertUsing(ConvertReadParameterType);
            this.CreateMap<Proto.FileInformation, Types.Model.File.IFileInformation, Types.Model.File.FileInformation>();
            this.CreateMap<Proto.DiskInformation, IDiskInformation, Types.Model.Disk.DiskInformation>();
            this.CreateMap<Proto.ControlParameterInput, Types.Model.Parameter.IControlParameterInput, Types.Model.Parameter.ControlParameterInput>();
            // A list of control actions is OR-ed into one ControlAction by
            // ConvertControlParameterAction, each element going through the single-value map on
            // the next line.
            this.CreateMap<IEnumerable<Proto.ControlAction>, Types.Model.Parameter.ControlAction>().ConvertUsing(ConvertControlParameterAction);
            this.CreateMap<Proto.ControlAction, Types.Model.Parameter.ControlAction>().ConvertUsing(ConvertControlAction);
            this.CreateMap<Proto.ControlParametersResponse, Types.Services.ProductService.IControlParameterResponse, Types.Services.ProductService.ControlParameterResponse>();
            this.CreateMap<Proto.ControlParameterReadout, Types.Model.Parameter.IControlParameterReadout, Types.Model.Parameter.ControlParameterReadout>();
            // Process and package state go through explicit switches, so a newly added proto
            // member throws until a case is added.
            this.CreateMap<Proto.Process, Types.Model.Device.Process>().ConvertUsing(ConvertProcess);
            this.CreateMap<Proto.PackageState, Types.Model.Package.PackageState>().ConvertUsing(ConvertPackageState);
            this.CreateMap<Proto.PrepareOfflineInput, Types.Model.Package.IPrepareOfflineRequest, Types.Model.Package.PrepareOfflineRequest>();
            // ConvertPackageRequest builds the concrete request from the populated inner message,
            // then maps the outer request onto the same object using the PackageRequest maps
            // registered below.
            this.CreateMap<Proto.PackageRequest, IPackageRequest>().ConvertUsing(ConvertPackageRequest);
            // DisplayText and ExtraInformation are ignored on this first pass from the inner
            // message; the second pass from the outer PackageRequest is where they can be filled.
            this.CreateMap<Proto.VswdPackageRequest, IVswdPackageRequest, Types.Model.Package.VswdPackageRequest>()
                .ForMember(dest => dest.DisplayText, opt => opt.Ignore())
                .ForMember(dest => dest.ExtraInformation, opt => opt.Ignore());
            this.CreateMap<Proto.Operation, IOperation, Types.Model.Vswd.Operation>();
            // ConvertVswdAction translates the fourteen listed actions and throws on any other.
            this.CreateMap<Proto.Action, Types.Model.Vswd.Action>().ConvertUsing(ConvertVswdAction);
            this.CreateMap<Proto.ReplaceNodeInformation, IReplaceNodeInformation, Types.Model.Vswd.ReplaceNodeInformation>();
            this.CreateMap<Proto.LanguageVariant, ILanguageVariant, Types.Model.Vswd.LanguageVariant>();

            // Second pass for VSWD requests: the four members set from the inner Vswd message are
            // ignored here so mapping the outer request does not overwrite them.
            this.CreateMap<Proto.PackageRequest, IVswdPackageRequest, Types.Model.Package.VswdPackageRequest>()
                .ForMember(dest => dest.RequestedNodeIdentifierList, opt => opt.Ignore())
                .ForMember(dest => dest.NodesToReplace, opt => opt.Ignore())
                .ForMember(dest => dest.NodesToRemove, opt => opt.Ignore())
                .ForMember(dest => dest.Operation, opt => opt.Ignore());

            // First pass for fault requests, again leaving DisplayText and ExtraInformation to the
            // outer pass.
            this.CreateMap<Proto.FaultPackageRequest, IFaultPackageRequest, Types.Model.Package.FaultPackageRequest>()
                .ForMember(dest => dest.ExtraInformation, opt => opt.Ignore())
                .ForMember(dest => dest.DisplayText, opt => opt.Ignore());

            // This outer-pass map has no ignores, so any member filled by both passes ends with
            // the outer request's value.
            this.CreateMap<Proto.PackageRequest, IFaultPackageRequest, Types.Model.Package.FaultPackageRequest>();
            // First pass for operation requests, leaving DisplayText and ExtraInformation to the
            // outer pass.
            this.CreateMap<Proto.OperationPackageRequest, IOperationPackageRequest, Types.Model.Package.OperationPackageRequest>()
                .ForMember(dest => dest.ExtraInformation, opt => opt.Ignore())
                .ForMember(dest => dest.DisplayText, opt => opt.Ignore());

            // Outer pass for operation requests; as with faults, nothing is ignored, so the outer
            // value wins for any member both passes fill.
            this.CreateMap<Proto.PackageRequest, IOperationPackageRequest, Types.Model.Package.OperationPackageRequest>();
            // ConvertCertificateStatusEnum turns CertOk into Ok and CertNok into Nok and throws on
            // anything else.
            this.CreateMap<Proto.CertificateStatusEnum, Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusEnum>()
                .ConvertUsing(ConvertCertificateStatusEnum);
            this.CreateMap<Proto.AdditionalInfo, IAdditionalInfo, Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.AdditionalInfo>();
            this.CreateMap<Proto.CertificateStatusDetails, ICertificateStatusDetails, Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatusDetails>();
            this.CreateMap<Proto.CertificateStatus, ICertificateStatus, Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatus>();

            // The response is unwrapped: only its nested CertificateStatus is mapped, through the
            // map on the line above, so other response members are not carried over.
            this.CreateMap<Proto.SovdGetCertificateStatusResponse, ICertificateStatus, Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatus>()
                .ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<Dordera.ProdCom.Types.Model.Sovd.CertificateHandler.CertificateStatus>(src.CertificateStatus));

            // ConvertFilePushFileType accepts only VehiclePackage and Artifact.
            this.CreateMap<Proto.FilePushFileType, Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushFileType>()
                .ConvertUsing(ConvertFilePushFileType);
            this.CreateMap<Proto.FilePushInfo, IFilePushInfo, Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate.FilePushInfo>();
        }

        /// <summary>
        /// Only CertOk and CertNok have counterparts; any other value, including an unrecognised
        /// number a protobuf enum field can hold, throws with the value in the message. The dest
        /// parameter is unused and exists only to fit the ConvertUsing delegate shape.
        /// </summary>
        private static CertificateStatusEnum ConvertCertificateStatusEnum(
            Proto.CertificateStatusEnum src,
            CertificateStatusEnum dest)
        {
            return src switch
            {
                Proto.CertificateStatusEnum.CertOk => CertificateStatusEnum.Ok,
                Proto.CertificateStatusEnum.CertNok => CertificateStatusEnum.Nok,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Two file kinds map by name; any other value throws rather than falling back to a default
        /// kind.
        /// </summary>
        private static FilePushFileType ConvertFilePushFileType(
            Proto.FilePushFileType src,
            FilePushFileType dest)
        {
            return src switch
            {
                Proto.FilePushFileType.VehiclePackage => FilePushFileType.VehiclePackage,
                Proto.FilePushFileType.Artifact => FilePushFileType.Artifact,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Fourteen actions map one to one by name; a proto action without a case here throws, so
        /// adding one to the message requires a branch here too.
        /// </summary>
        private Types.Model.Vswd.Action ConvertVswdAction(
            Proto.Action src,
            Types.Model.Vswd.Action dest)
        {
            return src switch
            {
                Proto.Action.Refresh => Types.Model.Vswd.Action.Refresh,
                Proto.Action.Replace => Types.Model.Vswd.Action.Replace,
                Proto.Action.Update => Types.Model.Vswd.Action.Update,
                Proto.Action.Campaign => Types.Model.Vswd.Action.Campaign,
                Proto.Action.Warehouse => Types.Model.Vswd.Action.Warehouse,
                Proto.Action.ChangeLanguage => Types.Model.Vswd.Action.ChangeLanguage,
                Proto.Action.Kit => Types.Model.Vswd.Action.Kit,
                Proto.Action.ForceVda => Types.Model.Vswd.Action.ForceVda,
                Proto.Action.PrvUpdate => Types.Model.Vswd.Action.PrvUpdate,
                Proto.Action.ServiceKit => Types.Model.Vswd.Action.ServiceKit,
                Proto.Action.ResolveProduct => Types.Model.Vswd.Action.ResolveProduct,
                Proto.Action.ResolveNode => Types.Model.Vswd.Action.ResolveNode,
                Proto.Action.SingleUpdate => Types.Model.Vswd.Action.SingleUpdate,
                Proto.Action.UpdateToServicePack => Types.Model.Vswd.Action.UpdateToServicePack,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Builds the concrete request for whichever of the three cases is set. For example, with
        /// Vswd set it maps src.Vswd to a new VswdPackageRequest, then maps the outer src onto that
        /// object to fill DisplayText and ExtraInformation.
        /// </summary>
        private IPackageRequest ConvertPackageRequest(Proto.PackageRequest src, IPackageRequest dest, ResolutionContext ctx)
        {
            // A null request maps to null rather than throwing.
            if (src is null)
                return null;

            switch (src.TypeCase)
            {
                // Order matters in each branch: the inner message creates the object, and the
                // second Map call only writes into an existing destination, so swapping the two
                // steps would leave nothing to write into.
                case Proto.PackageRequest.TypeOneofCase.Vswd:
                {
                    var packageRequest = ctx.Mapper.Map<Types.Model.Package.VswdPackageRequest>(src.Vswd);
                    ctx.Mapper.Map(src, packageRequest);
                    return packageRequest;
                }
                case Proto.PackageRequest.TypeOneofCase.Fault:
                {
                    var packageRequest = ctx.Mapper.Map<Types.Model.Package.FaultPackageRequest>(src.Fault);
                    ctx.Mapper.Map(src, packageRequest);
                    return packageRequest;
                }
                case Proto.PackageRequest.TypeOneofCase.Operation:
                {
                    var packageRequest = ctx.Mapper.Map<Types.Model.Package.OperationPackageRequest>(src.Operation);
                    ctx.Mapper.Map(src, packageRequest);
                    return packageRequest;
                }
                // An unset oneof or a case without a branch throws, naming TypeCase and its value.
                default:
                    throw new ArgumentOutOfRangeException(nameof(src.TypeCase), $"{src.TypeCase}");
            }
        }

        /// <summary>
        /// Seven states map by name; any other value throws. The context parameter is unused.
        /// </summary>
        private Types.Model.Package.PackageState ConvertPackageState(Proto.PackageState src, Types.Model.Package.PackageState dest, ResolutionContext ctx)
        {
            return src switch
            {
                Proto.PackageState.DownloadPending => Types.Model.Package.PackageState.DownloadPending,
                Proto.PackageState.Downloading => Types.Model.Package.PackageState.Downloading,
                Proto.PackageState.Cached => Types.Model.Package.PackageState.Cached,
                Proto.PackageState.ReportPending => Types.Model.Package.PackageState.ReportPending,
                Proto.PackageState.Reporting => Types.Model.Package.PackageState.Reporting,
                Proto.PackageState.Reported => Types.Model.Package.PackageState.Reported,
                Proto.PackageState.Failed => Types.Model.Package.PackageState.Failed,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Eight processes map by name; any other value throws.
        /// </summary>
        private Types.Model.Device.Process ConvertProcess(
            Proto.Process src,
            Types.Model.Device.Process dest)
        {
            return src switch
            {
                Proto.Process.TechToolUi => Types.Model.Device.Process.TechToolUi,
                Proto.Process.TechToolSvc => Types.Model.Device.Process.TechToolSvc,
                Proto.Process.FidoSvc => Types.Model.Device.Process.FidoSvc,
                Proto.Process.ClupSvc => Types.Model.Device.Process.ClupSvc,
                Proto.Process.BendixEsp => Types.Model.Device.Process.BendixEsp,
                Proto.Process.Oscilloscope => Types.Model.Device.Process.Oscilloscope,
                Proto.Process.Perf => Types.Model.Device.Process.Perf,
                Proto.Process.Diagnostica => Types.Model.Device.Process.Diagnostica,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Online and Offline are the only accepted values; anything else throws.
        /// </summary>
        private ConnectionType ConvertConnectionType(
            Proto.ConnectionType src,
            ConnectionType dest)
        {
            return src switch
            {
                Proto.ConnectionType.Online => ConnectionType.Online,
                Proto.ConnectionType.Offline => ConnectionType.Offline,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Six commands map by name to PcmdType; any other value throws.
        /// </summary>
        private PcmdType ConvertPcmd(
            Proto.PCmd src,
            Types.Model.Routine.PcmdType dest,
            ResolutionContext ctx)
        {
            return src switch
            {
                Proto.PCmd.GetTestResult => Types.Model.Routine.PcmdType.GetTestResult,
                Proto.PCmd.GetStatusInput => Types.Model.Routine.PcmdType.GetStatusInput,
                Proto.PCmd.ControlOutput => Types.Model.Routine.PcmdType.ControlOutput,
                Proto.PCmd.ExecuteTest => Types.Model.Routine.PcmdType.ExecuteTest,
                Proto.PCmd.ExchangeData => Types.Model.Routine.PcmdType.ExchangeData,
                Proto.PCmd.ResetData => Types.Model.Routine.PcmdType.ResetData,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// OR-s all mapped actions into one value, so order does not matter and repeats change
        /// nothing, as x | x equals x. For example, ResetToDefault followed by FreezeCurrentState
        /// yields both bits set. One unlisted action throws from ConvertControlAction and aborts
        /// the whole combination.
        /// </summary>
        private static Types.Model.Parameter.ControlAction ConvertControlParameterAction(
            IEnumerable<Proto.ControlAction> src,
            Types.Model.Parameter.ControlAction dest,
            ResolutionContext ctx)
        {
            // Null and empty input both yield the enum's zero value.
            if (src == null || !src.Any())
                return default;

            Types.Model.Parameter.ControlAction controlAction = default;

            foreach (var action in src)
            {
                controlAction |= ctx.Mapper.Map<Types.Model.Parameter.ControlAction>(action);
            }

            return controlAction;
        }

        /// <summary>
        /// Four control actions map by name; anything else throws.
        /// </summary>
        private static Types.Model.Parameter.ControlAction ConvertControlAction(
            Proto.ControlAction src,
            Types.Model.Parameter.ControlAction dest,
            ResolutionContext ctx)
        {
            return src switch
            {
                Proto.ControlAction.ReturnControlToNode => Types.Model.Parameter.ControlAction.ReturnControlToNode,
                Proto.ControlAction.ResetToDefault => Types.Model.Parameter.ControlAction.ResetToDefault,
                Proto.ControlAction.FreezeCurrentState => Types.Model.Parameter.ControlAction.FreezeCurrentState,
                Proto.ControlAction.ShortTermAdjustment => Types.Model.Parameter.ControlAction.ShortTermAdjustment,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Maps each element in order through the IValue dispatch and returns a new list of the
        /// same length.
        /// </summary>
        private IReadOnlyList<IValue> ConvertRepeatedFieldOfValueToValueList(RepeatedField<Proto.Value> src, IReadOnlyList<IValue> dest, ResolutionContext ctx)
        {
            // A null field returns the existing destination unchanged, which may itself be null.
            if (src is null)
                return dest;

            // Capacity is preset to the source count, since exactly one entry is added per
            // element.
            var returnList = new List<IValue>(src.Count);

            foreach (var protoValue in src)
            {
                // Each element goes through ConvertValue, which yields null for an element with no
                // case set, so the list may hold nulls.
                var value = ctx.Mapper.Map<IValue>(protoValue);
                returnList.Add(value);
            }

            return returnList;
        }

        /// <summary>
        /// Tough, Dongle and Tgw are the only accepted adapter kinds; anything else throws.
        /// </summary>
        private static Types.Model.Device.Vocom2Type ConvertVocom2Type(
            Proto.Vocom2Type src,
            Types.Model.Device.Vocom2Type dest)
        {
            return src switch
            {
                Proto.Vocom2Type.Tough => Types.Model.Device.Vocom2Type.Tough,
                Proto.Vocom2Type.Dongle => Types.Model.Device.Vocom2Type.Dongle,
                Proto.Vocom2Type.Tgw => Types.Model.Device.Vocom2Type.Tgw,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Names are shortened on the way across: SoftReset becomes Soft, HardReset Hard,
        /// KeyOffOnReset KeyOffOn; any other value throws.
        /// </summary>
        private static NodeResetType ConvertNodeResetType(Proto.NodeResetType src, NodeResetType dest, ResolutionContext ctx)
        {
            return src switch
            {
                Proto.NodeResetType.SoftReset => NodeResetType.Soft,
                Proto.NodeResetType.HardReset => NodeResetType.Hard,
                Proto.NodeResetType.KeyOffOnReset => NodeResetType.KeyOffOn,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Unknown and NotAvailable are regular members here and map across; only values outside
        /// the four listed throw.
        /// </summary>
        private static VehiclePowerState ConvertVehiclePowerState(Proto.VehiclePowerState src, VehiclePowerState dest, ResolutionContext ctx)
        {
            return src switch
            {
                Proto.VehiclePowerState.Unknown => VehiclePowerState.Unknown,
                Proto.VehiclePowerState.NotAvailable => VehiclePowerState.NotAvailable,
                Proto.VehiclePowerState.Off => VehiclePowerState.Off,
                Proto.VehiclePowerState.On => VehiclePowerState.On,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Only Transferable is accepted. Every other value throws.
        /// </summary>
        private static ReadParameterType ConvertReadParameterType(Proto.ReadParameterType src, ReadParameterType dest, ResolutionContext ctx)
        {
            return src switch
            {
                Proto.ReadParameterType.Transferable => ReadParameterType.Transferable,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Picks one of four mode kinds by the populated case; a null wrapper returns the existing
        /// destination, and an unset case throws with only the case name in the message.
        /// </summary>
        private static Types.Model.Connection.IConnectionMode ConvertConnectionMode(Proto.ConnectionMode src, Types.Model.Connection.IConnectionMode dest, ResolutionContext ctx)
        {
            if (src is null)
                return dest;

            return src.ConnectionTypeCase
            switch
            {
                Proto.ConnectionMode.ConnectionTypeOneofCase.TorronixGroup => ctx.Mapper.Map<Types.Model.Connection.ITorronixGroupConnectionMode>(src.TorronixGroup),
                Proto.ConnectionMode.ConnectionTypeOneofCase.NonTorronixGroup => ctx.Mapper.Map<Types.Model.Connection.INonTorronixGroupConnectionMode>(src.NonTorronixGroup),
                Proto
                .ConnectionMode
                .ConnectionTypeOneofCase
                .StandaloneTorronixGroup =>
                    ctx.Mapper.Map<Types.Model.Connection.IStandaloneTorronixGroupConnectionMode>(src
                        .StandaloneTorronixGroup),
                Proto
                .ConnectionMode
                .ConnectionTypeOneofCase
                .StandaloneNonTorronixGroup =>
                ctx.Mapper.Map<Types.Model.Connection.IStandaloneNonTorronixGroupConnectionMode>(src
                    .StandaloneNonTorronixGroup),
                _ => throw new ArgumentOutOfRangeException(nameof(src.ConnectionTypeCase))
            };
        }

        /// <summary>
        /// Requires one of the two programming package cases; any other case throws before the
        /// output object is created.
        /// </summary>
        private static Types.Model.Node.WriteNodeInput ConstructWriteNodeInput(Proto.WriteNodeInput src, Types.Model.Node.WriteNodeInput dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;

            // The package is mapped first because it is the constructor argument of the output
            // object.
            Types.Model.Software.INodeProgrammingPackage nodeContent = src.NodeProgrammingPackageCase switch
            {
                Proto.WriteNodeInput.NodeProgrammingPackageOneofCase.Iso14229NodeProgrammingPackage =>
                    ctx.Mapper.Map<Types.Model.Software.Iso14229NodeProgrammingPackage>(src
                        .Iso14229NodeProgrammingPackage),
                Proto.WriteNodeInput.NodeProgrammingPackageOneofCase.J1587NodeProgrammingPackage =>
                    ctx.Mapper.Map<Types.Model.Software.J1587NodeProgrammingPackage>(src.J1587NodeProgrammingPackage),
                _ => throw new ArgumentOutOfRangeException(nameof(src.NodeProgrammingPackageCase),
                    $"{src.NodeProgrammingPackageCase}")
            };

            var output = new Types.Model.Node.WriteNodeInput(nodeContent);

            // Blank or whitespace-only ids are skipped, so the property keeps whatever the
            // constructor set; "  " is not copied.
            if (!string.IsNullOrWhiteSpace(src.ProgrammingScriptId))
            {
                output.ProgrammingScriptId = src.ProgrammingScriptId;
            }
            
            return output;
        }

        /// <summary>
        /// Null gives null; otherwise one of three concrete node classes is returned, and an unset
        /// case throws.
        /// </summary>
        private static Types.Model.Node.INode ConvertNode(Proto.Node src, Types.Model.Node.INode dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;
            
            return src.NodeTypeCase
            switch
            {
                Proto.Node.NodeTypeOneofCase.Iso14229 => ctx.Mapper.Map<Types.Model.Node.Iso14229Node>(src.Iso14229),
                Proto.Node.NodeTypeOneofCase.J1587 => ctx.Mapper.Map<Types.Model.Node.J1587Node>(src.J1587),
                Proto.Node.NodeTypeOneofCase.J1939 => ctx.Mapper.Map<Types.Model.Node.J1939Node>(src.J1939),
                _ => throw new ArgumentOutOfRangeException(nameof(src.NodeTypeCase), $"{src.NodeTypeCase}")
            };
        }

        /// <summary>
        /// Nineteen value kinds each map to their own concrete class; None gives null, and any
        /// other case throws naming the case.
        /// </summary>
        private static Types.Model.Value.IValue ConvertValue(Proto.Value src, Types.Model.Value.IValue dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;
            
            return src.ValueTypeCase
            switch
            {
                Proto.Value.ValueTypeOneofCase.Array => ctx.Mapper.Map<Types.Model.Value.ArrayValue>(src.Array),
                Proto.Value.ValueTypeOneofCase.Axis => ctx.Mapper.Map<Types.Model.Value.AxisValue>(src.Axis),
                Proto.Value.ValueTypeOneofCase.Bitfield => ctx.Mapper.Map<Types.Model.Value.BitfieldValue>(src.Bitfield),
                Proto.Value.ValueTypeOneofCase.Blob => ctx.Mapper.Map<Types.Model.Value.BlobValue>(src.Blob),
                Proto.Value.ValueTypeOneofCase.Bool=> ctx.Mapper.Map<Types.Model.Value.BoolValue>(src.Bool),
                Proto.Value.ValueTypeOneofCase.Enum=> ctx.Mapper.Map<Types.Model.Value.EnumValue>(src.Enum),
                Proto.Value.ValueTypeOneofCase.Matrix => ctx.Mapper.Map<Types.Model.Value.MatrixValue>(src.Matrix),
                Proto.Value.ValueTypeOneofCase.String => ctx.Mapper.Map<Types.Model.Value.StringValue>(src.String),
                Proto.Value.ValueTypeOneofCase.Struct => ctx.Mapper.Map<Types.Model.Value.StructValue>(src.Struct),
                Proto.Value.ValueTypeOneofCase.Sbyte => ctx.Mapper.Map<Types.Model.Value.SByteValue>(src.Sbyte),
                Proto.Value.ValueTypeOneofCase.Byte => ctx.Mapper.Map<Types.Model.Value.ByteValue>(src.Byte),
                Proto.Value.ValueTypeOneofCase.Ushort => ctx.Mapper.Map<Types.Model.Value.UShortValue>(src.Ushort),
                Proto.Value.ValueTypeOneofCase.Short => ctx.Mapper.Map<Types.Model.Value.ShortValue>(src.Short),
                Proto.Value.ValueTypeOneofCase.Uinteger => ctx.Mapper.Map<Types.Model.Value.UIntegerValue>(src.Uinteger),
                Proto.Value.ValueTypeOneofCase.Integer => ctx.Mapper.Map<Types.Model.Value.IntegerValue>(src.Integer),
                Proto.Value.ValueTypeOneofCase.Ulong => ctx.Mapper.Map<Types.Model.Value.ULongValue>(src.Ulong),
                Proto.Value.ValueTypeOneofCase.Long => ctx.Mapper.Map<Types.Model.Value.LongValue>(src.Long),
                Proto.Value.ValueTypeOneofCase.Float => ctx.Mapper.Map<Types.Model.Value.FloatValue>(src.Float),
                Proto.Value.ValueTypeOneofCase.Double => ctx.Mapper.Map<Types.Model.Value.DoubleValue>(src.Double),
                Proto.Value.ValueTypeOneofCase.None => null,
                _ => throw new ArgumentOutOfRangeException(nameof(src.ValueTypeCase), $"{src.ValueTypeCase}")
            };
        }
        
        /// <summary>
        /// Null gives null; only the ISO 14229 and J1587 architectures convert, and any other case
        /// throws.
        /// </summary>
        private static Types.Model.Routine.IRoutineSpecification ConvertRoutineSpecification(Proto.RoutineInput src, Types.Model.Routine.IRoutineSpecification dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;

            return src.ArchitectureCase
            switch
            {
                Proto.RoutineInput.ArchitectureOneofCase.Iso14229 => ctx.Mapper.Map<Types.Model.Routine.Iso14229RoutineSpecification>(src.Iso14229),
                Proto.RoutineInput.ArchitectureOneofCase.J1587 => ctx.Mapper.Map<Types.Model.Routine.J1587RoutineSpecification>(src.J1587),
                _ => throw new ArgumentOutOfRangeException(nameof(src.ArchitectureCase))
            };
        }
        
        /// <summary>
        /// NoFilter becomes All and each Include prefix is dropped, for example IncludeActive
        /// becomes Active; any other value throws.
        /// </summary>
        private static FaultReadoutType ConvertFaultReadoutType(Proto.FaultReadoutType src, FaultReadoutType dest)
        {
            return src switch
            {
                Proto.FaultReadoutType.NoFilter => FaultReadoutType.All,
                Proto.FaultReadoutType.IncludeActive => FaultReadoutType.Active,
                Proto.FaultReadoutType.IncludeInactive => FaultReadoutType.Inactive,
                Proto.FaultReadoutType.IncludeInactiveHealed => FaultReadoutType.InactiveHealed,
                Proto.FaultReadoutType.IncludeVerifiedOk => FaultReadoutType.VerifiedOk,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}"),
            };
        }

        /// <summary>
        /// The four fault types keep their names; any other value throws.
        /// </summary>
        private static J1587FaultType ConvertJ1587FaultType(Proto.J1587FaultType src, J1587FaultType dest)
        {
            return src switch
            {
                Proto.J1587FaultType.Ppid => J1587FaultType.Ppid,
                Proto.J1587FaultType.Pid => J1587FaultType.Pid,
                Proto.J1587FaultType.Psid => J1587FaultType.Psid,
                Proto.J1587FaultType.Sid => J1587FaultType.Sid,
                _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src}")
            };
        }

        /// <summary>
        /// Builds the identifier from three members only. FailureTypeByte outside 0 to 255 becomes
        /// 0 rather than wrapping: 300 maps to 0, where a plain unchecked cast would give 44, while
        /// 42 stays 42.
        /// </summary>
        private static Types.Model.Fault.Iso14229FaultIdentifier ConvertIso14229FaultIdentifier(
            Proto.Iso14229FaultIdentifier src, Types.Model.Fault.Iso14229FaultIdentifier dest)
        {
            return new Types.Model.Fault.Iso14229FaultIdentifier
            {
                DiagnosticObjectIdentifier = src.DiagnosticObjectIdentifier,
                FailureComponentIdentifierDisplayValue = src.FailureComponentIdentifierDisplayValue,
                FailureTypeByte = (src.FailureTypeByte < byte.MinValue || src.FailureTypeByte > byte.MaxValue ? byte.MinValue : (byte)src.FailureTypeByte)
            };
        }

        /// <summary>
        /// OR-s every mapped element into one flag value; for example IncludeActive and
        /// IncludeInactive give Active | Inactive. Null gives the default, and so does an empty
        /// field, since the loop never runs.
        /// </summary>
        private static FaultReadoutType ConvertFaultReadoutTypes(RepeatedField<Proto.FaultReadoutType> src, FaultReadoutType dest,
            ResolutionContext ctx)
        {
            if (src is null)
                return default;

            // The repeated field is copied to a list first and the loop runs over that copy.
            var enumList = src.ToList();

            var returnFlags = default(FaultReadoutType);

            foreach (var protoFlag in enumList)
            {
                var mapFlag = ctx.Mapper.Map<FaultReadoutType>(protoFlag);
                returnFlags |= mapFlag;
            }

            return returnFlags;
        }
        
        /// <summary>
        /// Null or an empty sequence yields the zero value without mapping anything.
        /// </summary>
        private static ReadParameterType ConvertParameterType(IEnumerable<Proto.ReadParameterType> src, ReadParameterType dest, ResolutionContext ctx)
        {
            if (src == null || !src.Any())
                return default;

            var returnFlags = default(ReadParameterType);

            foreach (var parameterType in src)
            {
                var flag = ctx.Mapper.Map<ReadParameterType>(parameterType);
                // The flags are ORed across the sequence. With the single defined member only
                // Transferable or the default can result, and any other element throws.
                returnFlags |= flag;
            }

            return returnFlags;
        }

        /// <summary>
        /// Null and an unset case both give null; Code, Pid, Ppid and Pgn use the identifier maps
        /// registered in the constructor, and any other case throws.
        /// </summary>
        private static Types.Model.Parameter.IParameterIdentifier ConvertParameterIdentifier(Proto.ParameterIdentifier src, Types.Model.Parameter.IParameterIdentifier dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;

            return src.ParameterIdentifierCase
            switch
            {
                Proto.ParameterIdentifier.ParameterIdentifierOneofCase.None => null,
                Proto.ParameterIdentifier.ParameterIdentifierOneofCase.Code => ctx.Mapper.Map<Types.Model.Parameter.CodeParameterIdentifier>(src.Code),
                Proto.ParameterIdentifier.ParameterIdentifierOneofCase.Pid => ctx.Mapper.Map<Types.Model.Parameter.PidParameterIdentifier>(src.Pid),
                Proto.ParameterIdentifier.ParameterIdentifierOneofCase.Ppid => ctx.Mapper.Map<Types.Model.Parameter.PpidParameterIdentifier>(src.Ppid),
                Proto.ParameterIdentifier.ParameterIdentifierOneofCase.Pgn => ctx.Mapper.Map<Types.Model.Parameter.PgnParameterIdentifier>(src.Pgn),
                _ => throw new ArgumentOutOfRangeException(nameof(src.ParameterIdentifierCase))
            };
        }
        
        /// <summary>
        /// Null and an unset case both give null; the three adapter kinds map to their concrete
        /// classes, and any other case throws.
        /// </summary>
        private static Types.Model.Device.IAdapter ConvertAdapter(Proto.Adapter src, Types.Model.Device.IAdapter dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;

            return src.AdapterTypeCase
            switch
            {
                Proto.Adapter.AdapterTypeOneofCase.None => null,
                Proto.Adapter.AdapterTypeOneofCase.Vocom2Adapter => ctx.Mapper.Map<Types.Model.Device.Vocom2Adapter>(src.Vocom2Adapter),
                Proto.Adapter.AdapterTypeOneofCase.GenericRp1210Adapter => ctx.Mapper.Map<Types.Model.Device.GenericRp1210Adapter>(src.GenericRp1210Adapter),
                Proto.Adapter.AdapterTypeOneofCase.SovdAdapter => ctx.Mapper.Map<Types.Model.Device.SovdAdapter>(src.SovdAdapter),
                _ => throw new ArgumentOutOfRangeException(nameof(src.AdapterTypeCase))
            };
        }

        /// <summary>
        /// Uses the two-type Map overload to pin the source type; null gives null, and an unset
        /// case throws.
        /// </summary>
        private static Types.Model.Node.INodeIdentifier ConvertNodeIdentifier(Proto.NodeIdentifier src, Types.Model.Node.INodeIdentifier dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;

            return src.NodeTypeCase
            switch
            {
                Proto.NodeIdentifier.NodeTypeOneofCase.J1587 => ctx.Mapper.Map<Proto.J1587NodeIdentifier, Types.Model.Node.J1587NodeIdentifier>(src.J1587),
                Proto.NodeIdentifier.NodeTypeOneofCase.Iso14229 => ctx.Mapper.Map<Proto.Iso14229NodeIdentifier, Types.Model.Node.Iso14229NodeIdentifier>(src.Iso14229),
                Proto.NodeIdentifier.NodeTypeOneofCase.J1939 => ctx.Mapper.Map<Proto.J1939NodeIdentifier, Types.Model.Node.J1939NodeIdentifier>(src.J1939),
                _ => throw new ArgumentOutOfRangeException(nameof(src.NodeTypeCase))
            };
        }

        /// <summary>
        /// Null gives null; each of the three identifier kinds maps to its concrete class, and an
        /// unset case throws.
        /// </summary>
        private static IFaultIdentifier ConvertFaultIdentifier(Proto.FaultIdentifier src, IFaultIdentifier dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;

            return src.IdentifierCase
            switch
            {
                Proto.FaultIdentifier.IdentifierOneofCase.J1587FaultIdentifier => ctx.Mapper.Map<Proto.J1587FaultIdentifier, Types.Model.Fault.J1587FaultIdentifier>(src.J1587FaultIdentifier),
                Proto.FaultIdentifier.IdentifierOneofCase.Iso14229FaultIdentifier => ctx.Mapper.Map<Proto.Iso14229FaultIdentifier, Types.Model.Fault.Iso14229FaultIdentifier>(src.Iso14229FaultIdentifier),
                Proto.FaultIdentifier.IdentifierOneofCase.J1939FaultIdentifier => ctx.Mapper.Map<Proto.J1939FaultIdentifier, Types.Model.Fault.J1939FaultIdentifier>(src.J1939FaultIdentifier),
                _ => throw new ArgumentOutOfRangeException(nameof(src.IdentifierCase))
            };
        }
        
        /// <summary>
        /// Null gives null; each of the three speed kinds maps to its concrete class, and an unset
        /// case throws naming only the case property.
        /// </summary>
        private static IConnectionSpeed ConvertConnectionSpeed(Proto.ConnectionSpeed src, IConnectionSpeed dest, ResolutionContext ctx)
        {
            if (src is null)
                return null;

            return src.ConnectionSpeedCase
                switch
                {
                    Proto.ConnectionSpeed.ConnectionSpeedOneofCase.Iso14229ConnectionSpeed => ctx
                        .Mapper.Map<Proto.Iso14229ConnectionSpeed, Types.Model.Connection.Iso14229ConnectionSpeed>(
                            src.Iso14229ConnectionSpeed),
                    Proto.ConnectionSpeed.ConnectionSpeedOneofCase.J1587ConnectionSpeed => ctx
                        .Mapper.Map<Proto.J1587ConnectionSpeed, Types.Model.Connection.J1587ConnectionSpeed>(
                            src.J1587ConnectionSpeed),
                    Proto.ConnectionSpeed.ConnectionSpeedOneofCase.J1939ConnectionSpeed => ctx
                        .Mapper.Map<Proto.J1939ConnectionSpeed, Types.Model.Connection.J1939ConnectionSpeed>(
                            src.J1939ConnectionSpeed),
                    _ => throw new ArgumentOutOfRangeException(nameof(src.ConnectionSpeedCase))
                };
        }
    } 

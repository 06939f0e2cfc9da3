/*
 * Registers AutoMapper maps that turn facade-side model types into core value objects: device
 * adapters, node and fault identifiers, connection speeds and modes, parameter inputs, values,
 * files and package requests. All maps are set up inside the profile constructor. A polymorphic
 * input goes through a base-interface map whose Include calls send each runtime source type to its
 * own derived map. Cases that member-by-member mapping cannot express go through ConvertUsing or
 * ConstructUsing delegates named after the case, such as ConvertValue. Nested members resolve
 * through the other maps here, so a node map pulls in identifier, software, hardware and
 * connection maps, and a parameter group becomes a dictionary or filter list through a
 * whole-object MapFrom.
 */
#pragma warning disable

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using AutoMapper;
using Dordera.ProdCom.Types.Model.Package;
using J1587FaultIdentifier = ElvaRo.Core.ValueObjects.FaultAggregate.J1587.J1587FaultIdentifier;
using J1939FaultIdentifier = ElvaRo.Core.ValueObjects.FaultAggregate.J1939.J1939FaultIdentifier;

namespace ElvaRo.Facade.Services.Mapper;

[SuppressMessage("ReSharper", "RedundantExplicitArrayCreation")]
[SuppressMessage("ReSharper", "ArrangeStaticMemberQualifier")]
[SuppressMessage("ReSharper", "LocalizableElement")]
// ReSharper disable once ClassNeverInstantiated.Global
internal partial class FacadeToCoreProfile : Profile
{
	/// <summary>
	/// Every map is registered in this constructor and AutoMapper reads them when the profile is
	/// added to a configuration. Include links are resolved when that configuration is built, so a
	/// derived map may be registered after the base map that includes it.
	/// </summary>
	[SuppressMessage("ReSharper", "SuspiciousTypeConversion.Global")]
	[SuppressMessage("ReSharper", "CognitiveComplexity")]
	// ReSharper disable once InconsistentNaming
	public FacadeToCoreProfile()
	{
		#region Device namespace

		// Mapping a facade adapter to the core adapter interface dispatches on the runtime source
		// type. Each Include sends one concrete facade adapter to its own map, and those maps are
		// registered right below.
		CreateMap<Dordera.ProdCom.Types.Model.Device.IAdapter, ElvaRo.Core.ValueObjects.AdapterAggregate.IAdapter>()
			.Include<Dordera.ProdCom.Types.Model.Device.Vocom2Adapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.IVocom2Adapter>()
			.Include<Dordera.ProdCom.Types.Model.Device.GenericRp1210Adapter, ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter>()
			.Include<Dordera.ProdCom.Types.Model.Device.SovdAdapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd.ISovdAdapter>();
		
		// The extra type argument names the concrete core class behind the interface. Type and
		// AuthenticationMethod are same-named members written out explicitly, so each converts
		// through whatever map matches its source and destination types.
		CreateMap<Dordera.ProdCom.Types.Model.Device.Vocom2Adapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.IVocom2Adapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.Vocom2Adapter>()
			.ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type))
			.ForMember(dest => dest.AuthenticationMethod, opt => opt.MapFrom(src => src.AuthenticationMethod));

		// ConvertUsing hands the whole conversion to ConvertGenericRp1210Adapter, so AutoMapper
		// sets no members of its own for this pair and a ForMember added here would have no
		// effect.
		CreateMap<Dordera.ProdCom.Types.Model.Device.GenericRp1210Adapter, ElvaRo.Core.ValueObjects.AdapterAggregate.GenericRp1210.IGenericRp1210Adapter>()
			.ConvertUsing(ConvertGenericRp1210Adapter);

		// The SOVD adapter copies its IpAddress and AccessUrl explicitly. Any other members of the
		// core class are matched by name.
		CreateMap<Dordera.ProdCom.Types.Model.Device.SovdAdapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd.ISovdAdapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd.SovdAdapter>()
			.ForMember(dest => dest.IpAddress, opt => opt.MapFrom(src => src.IpAddress))
			.ForMember(dest => dest.AccessUrl, opt => opt.MapFrom(src => src.AccessUrl));

		#endregion

		#region Node namespace

		// Same base-to-derived dispatch as for adapters. ISO 14229 identifiers become node names,
		// J1587 identifiers become MIDs and J1939 identifiers become J1939 node ids.
		CreateMap<Dordera.ProdCom.Types.Model.Node.INodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.INodeId>()
			.Include<Dordera.ProdCom.Types.Model.Node.Iso14229NodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.INodeName>()
			.Include<Dordera.ProdCom.Types.Model.Node.J1587NodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.IMid>()
			.Include<Dordera.ProdCom.Types.Model.Node.J1939NodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.IJ1939NodeId>();
		
		// Only the identifier's NodeName member survives. ctx.Mapper.Map reruns the same
		// configuration on it, which lands on the NodeName map registered next, so any other
		// members of the ISO 14229 identifier are dropped.
		CreateMap<Dordera.ProdCom.Types.Model.Node.Iso14229NodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.INodeName, ElvaRo.Core.ValueObjects.NodeAggregate.NodeName>()
			.ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<ElvaRo.Core.ValueObjects.NodeAggregate.NodeName>(src.NodeName));

		// Facade NodeName maps to core NodeName by matching member names. This is the map that
		// both identifier-unwrapping ConvertUsing delegates around it end up calling.
		CreateMap<Dordera.ProdCom.Types.Model.Node.NodeName, ElvaRo.Core.ValueObjects.NodeAggregate.INodeName, ElvaRo.Core.ValueObjects.NodeAggregate.NodeName>();

		// Nodes hold their id as an ISO 15765 id (Iso15765CanNode.Id), which is the same NodeName.
		CreateMap<Dordera.ProdCom.Types.Model.Node.IIso14229NodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.IIso15765NodeId>()
			.ConvertUsing((src, dest, ctx) => ctx.Mapper.Map<ElvaRo.Core.ValueObjects.NodeAggregate.NodeName>(src.NodeName));
		
		// The core Value is read from the facade Mid member. The names differ, so name matching
		// alone would leave Value unset.
		CreateMap<Dordera.ProdCom.Types.Model.Node.J1587NodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.IMid, ElvaRo.Core.ValueObjects.NodeAggregate.Mid>()
			.ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Mid));
		
		// J1939 node ids need no renames; their members are matched by name only.
		CreateMap<Dordera.ProdCom.Types.Model.Node.J1939NodeIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.IJ1939NodeId, ElvaRo.Core.ValueObjects.NodeAggregate.J1939NodeId>();
		
		#endregion

		#region Fault namespace

		// Fault identifiers dispatch on the runtime source type. ISO 14229 faults land on the ISO
		// 15765 core interface, and J1587 and J1939 faults land on the interfaces of the same
		// protocol.
		CreateMap<Dordera.ProdCom.Types.Model.Fault.IFaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.IFaultIdentifier>()
			.Include<Dordera.ProdCom.Types.Model.Fault.Iso14229FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.IIso15765FaultIdentifier>()
			.Include<Dordera.ProdCom.Types.Model.Fault.J1587FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.J1587.IJ1587FaultIdentifier>()
			.Include<Dordera.ProdCom.Types.Model.Fault.J1939FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.J1939.IJ1939FaultIdentifier>();
		
		// ConvertIso14229FaultIdentifier builds the complete ISO 15765 fault identifier, so no
		// member mapping runs for this pair.
		CreateMap<Dordera.ProdCom.Types.Model.Fault.Iso14229FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.IIso15765FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765.Iso15765FaultIdentifier>()
			.ConvertUsing(ConvertIso14229FaultIdentifier);

		// Through the using alias at the top, the bare J1587FaultIdentifier here is the core
		// class, while the facade type is written out in full. ConstructUsing lets
		// ConvertJ1587FaultIdentifier build the object, and ignoring all members stops AutoMapper
		// from then overwriting its properties by name.
		CreateMap<Dordera.ProdCom.Types.Model.Fault.J1587FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.J1587.IJ1587FaultIdentifier, J1587FaultIdentifier>()
			.ConstructUsing(ConvertJ1587FaultIdentifier)
			// Mapping not supported, therefore consrtuct using and ignore there
			.ForAllMembers(opt => opt.Ignore());

		// Same pattern as J1587: the alias makes J1939FaultIdentifier the core class,
		// ConvertJ1939FaultIdentifier builds it, and the blanket Ignore keeps the built object
		// exactly as returned.
		CreateMap<Dordera.ProdCom.Types.Model.Fault.J1939FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.J1939.IJ1939FaultIdentifier, J1939FaultIdentifier>()
			.ConstructUsing(ConvertJ1939FaultIdentifier)
			// Mapping not supported, therefore consrtuct using and ignore there
			.ForAllMembers(opt => opt.Ignore());
		
		// Fault type conversion is done entirely by ConvertJ1587FaultType; AutoMapper's own enum
		// handling is not used for this pair.
		CreateMap<Dordera.ProdCom.Types.Model.Fault.J1587FaultType, ElvaRo.Core.ValueObjects.FaultAggregate.J1587.J1587FaultType>()
			.ConvertUsing(ConvertJ1587FaultType);
		
		
		// The readout type becomes a status filter object built by ConvertFaultReaderFilter. The
		// blanket Ignore means the result is exactly what that delegate returns.
		CreateMap<Dordera.ProdCom.Types.Model.Fault.FaultReadoutType, ElvaRo.Core.ValueObjects.FaultAggregate.FaultStatusFilter>()
			// Mapping not supported, therefore consrtuct using and ignore there
			.ConstructUsing(ConvertFaultReaderFilter)
			.ForAllMembers(opt => opt.Ignore());
		#endregion

		#region Node namespace
		// Node reset type follows the same construct-then-ignore pattern, so the core value is
		// whatever ConvertNodeResetType returns.
		CreateMap<Dordera.ProdCom.Types.Model.Node.NodeResetType, ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType>()
			// Mapping not supported, therefore consrtuct using and ignore there
			.ConstructUsing(ConvertNodeResetType)
			.ForAllMembers(opt => opt.Ignore());
		#endregion

		#region Parameter namespace

		// A single facade write input is converted in one piece by ConvertWriteParameterInput. The
		// grouped input below reaches the same core class through member maps instead.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.IWriteParameterInput, ElvaRo.Core.ValueObjects.ParameterAggregate.IWriteParameterInput, ElvaRo.Core.ValueObjects.ParameterAggregate.WriteParameterInput>()
			.ConvertUsing(ConvertWriteParameterInput);

		// ParameterFilters takes the whole group object as its source, which AutoMapper sends
		// through the group-to-dictionary map registered next, so the filters end up as a
		// parameter-id to value dictionary. NodeId comes from the group's NodeIdentifier through
		// the node identifier maps.
		CreateMap<ElvaRo.Facade.Domain.IWriteParameterInputGroup, ElvaRo.Core.ValueObjects.ParameterAggregate.IWriteParameterInput, ElvaRo.Core.ValueObjects.ParameterAggregate.WriteParameterInput>()
			.ForMember(dest => dest.ParameterFilters, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeIdentifier));

		// This map exists to serve the whole-object MapFrom above.
		// ConvertWriteParameterInputGroupToDictionaryParameterFilter returns the read-only
		// dictionary keyed by core parameter id with core values.
		CreateMap<ElvaRo.Facade.Domain.IWriteParameterInputGroup, IReadOnlyDictionary<ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId, ElvaRo.Core.ValueObjects.ValueAggregate.IValue>>()
			.ConvertUsing(ConvertWriteParameterInputGroupToDictionaryParameterFilter);

		// The short Domain prefix resolves through the enclosing namespaces to the same Domain
		// namespace written in full above. As with writes, ParameterFilters takes the whole group,
		// which the group-to-filter-list map further down turns into a list.
		CreateMap<Domain.IReadParameterInputGroup, ElvaRo.Core.ValueObjects.ParameterAggregate.IListParameterInput, ElvaRo.Core.ValueObjects.ParameterAggregate.ListParameterInput>()
			.ForMember(dest => dest.ParameterFilters, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeIdentifier));

		// Monitoring takes its node id from the nested Node rather than from a NodeIdentifier on
		// the input itself. Its parameter ids come from ParameterIdentifiers, and each goes
		// through the parameter identifier dispatch map.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.IMonitorParameterInput, ElvaRo.Core.ValueObjects.ParameterAggregate.IMonitorParameterInput, ElvaRo.Core.ValueObjects.ParameterAggregate.MonitorParameterInput>()
			.ForMember(dest => dest.ParameterIds, opt => opt.MapFrom(src => src.ParameterIdentifiers))
			.ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.Node.NodeIdentifier));

		// This is the target of the whole-object MapFrom in the read-group map.
		// ConvertReadParameterInputGroupToListParameterFilter returns the read-only list of
		// filters.
		CreateMap<Domain.IReadParameterInputGroup, IReadOnlyList<ElvaRo.Core.ValueObjects.ParameterAggregate.IListParameterFilter>>()
			.ConvertUsing(ConvertReadParameterInputGroupToListParameterFilter);

		// PolicyFlags takes the read type itself, which resolves through the nullable PolicyFlags
		// map registered next. Node is ignored, so this filter carries no node.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.ReadParameterType, ElvaRo.Core.ValueObjects.ParameterAggregate.IPolicyFlagsFilter, ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlagsFilter>()
			.ForMember(dest => dest.PolicyFlags, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.Node, opt => opt.Ignore());

		// The destination is a nullable PolicyFlags, so ConvertReadParameterTypeToPolicyFlags has
		// room to return null for a read type.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.ReadParameterType, ElvaRo.Core.ValueObjects.ParameterAggregate.PolicyFlags?>()
			.ConvertUsing(ConvertReadParameterTypeToPolicyFlags);

		// ParameterId takes the whole identifier and goes through the dispatch map registered
		// next. Node is ignored, so the filter carries no node.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.IParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterIdFilter, ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterIdFilter>()
			.ForMember(dest => dest.ParameterId, opt => opt.MapFrom(src => src))
			.ForMember(dest => dest.Node, opt => opt.Ignore());

		// Picks the concrete core parameter id from the runtime identifier type: code identifiers
		// become DOIDs, and PID, PPID and PGN identifiers map to their namesakes.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.IParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId>()
			.Include<Dordera.ProdCom.Types.Model.Parameter.CodeParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IDoid>()
			.Include<Dordera.ProdCom.Types.Model.Parameter.PidParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IPid>()
			.Include<Dordera.ProdCom.Types.Model.Parameter.PpidParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IPpid>()
			.Include<Dordera.ProdCom.Types.Model.Parameter.PgnParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IPgn>();

		// Code, PID and PPID identifiers need no renames. Their maps here and on the next lines
		// rely on name matching only.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.CodeParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IDoid, ElvaRo.Core.ValueObjects.ParameterAggregate.Doid>();

		CreateMap<Dordera.ProdCom.Types.Model.Parameter.PidParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IPid, ElvaRo.Core.ValueObjects.ParameterAggregate.Pid>();

		CreateMap<Dordera.ProdCom.Types.Model.Parameter.PpidParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IPpid, ElvaRo.Core.ValueObjects.ParameterAggregate.Ppid>();

		// PGN identifiers rename Pgn to Number and keep Spn, so a source with Pgn 100 and Spn 5
		// yields Number 100 and Spn 5.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.PgnParameterIdentifier, ElvaRo.Core.ValueObjects.ParameterAggregate.IPgn, ElvaRo.Core.ValueObjects.ParameterAggregate.Pgn>()
			.ForMember(dest => dest.Number, opt => opt.MapFrom(src => src.Pgn))
			.ForMember(dest => dest.Spn, opt => opt.MapFrom(src => src.Spn));
		#endregion

		#region Architectures namespace

		// ConstructConnectionInformationFromSpeed produces the destination object. Nothing here
		// ignores members, so AutoMapper still runs name-based member mapping on what it returns.
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IConnectionSpeed, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation>()
			// Mapping not supported, therefore consrtuct using and ignore there
			.ConstructUsing(ConstructConnectionInformationFromSpeed);

		// Only CanIds is filled, from CanIdList. The protocol, connection mode, DoIP, connectivity
		// and ISO 13400 members are ignored and keep the values Iso15765CanConnectionInformation
		// gets on construction.
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IIso14229ConnectionSpeed, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IIso15765ConnectionInformation, ElvaRo.Core.ValueObjects.ArchitectureAggregate.Iso15765CanConnectionInformation>()
			.ForMember(dest => dest.CanIds, opt => opt.MapFrom(src => src.CanIdList))
			// Mapping not supported, therefore consrtuct using and ignore there
			.ForMember(dest => dest.Protocol, opt => opt.Ignore())
			.ForMember(dest => dest.ConnectionMode, opt => opt.Ignore())
			.ForMember(dest => dest.IsDoipSupported, opt => opt.Ignore())
			.ForMember(dest => dest.InternetConnectivity, opt => opt.Ignore())
			.ForMember(dest => dest.Iso13400ConnectionInformation, opt => opt.Ignore());

		// For J1587 speeds the protocol, mode, connectivity and high-speed flag are ignored. Other
		// members of the core class are filled by matching names.
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IJ1587ConnectionSpeed, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IJ1587ConnectionInformation, ElvaRo.Core.ValueObjects.ArchitectureAggregate.J1587ConnectionInformation>()
			// Mapping not supported, therefore consrtuct using and ignore there
			.ForMember(dest => dest.Protocol, opt => opt.Ignore())
			.ForMember(dest => dest.ConnectionMode, opt => opt.Ignore())
			.ForMember(dest => dest.InternetConnectivity, opt => opt.Ignore())
			.ForMember(dest => dest.IsHighSpeedSupported, opt => opt.Ignore());
		
		// J1939 speeds likewise leave protocol, mode, vendor connection information and
		// connectivity to construction defaults.
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IJ1939ConnectionSpeed, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IJ1939ConnectionInformation, ElvaRo.Core.ValueObjects.ArchitectureAggregate.J1939ConnectionInformation>()
			// Mapping not supported, therefore consrtuct using and ignore there
			.ForMember(dest => dest.Protocol, opt => opt.Ignore())
			.ForMember(dest => dest.ConnectionMode, opt => opt.Ignore())
			.ForMember(dest => dest.VendorConnectionInformation, opt => opt.Ignore())
			.ForMember(dest => dest.InternetConnectivity, opt => opt.Ignore());

		// ConvertConnectionModeToConnectionMode chooses the core mode for a facade mode. The four
		// direct maps that follow cover each facade mode interface by member names.
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionMode>()
			.ConvertUsing(ConvertConnectionModeToConnectionMode);

		CreateMap<Dordera.ProdCom.Types.Model.Connection.ITorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.ITorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.TorronixGroupConnectionMode>();
		
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IStandaloneTorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IStandaloneTorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.StandaloneTorronixGroupConnectionMode>();
		
		CreateMap<Dordera.ProdCom.Types.Model.Connection.INonTorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.INonTorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.NonTorronixGroupConnectionMode>();
		
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IStandaloneNonTorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IStandaloneNonTorronixGroupConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.StandaloneNonTorronixGroupConnectionMode>();

		// The same facade connection mode can also yield connection information. AutoMapper picks
		// between this map and the mode map above by the destination type requested.
		CreateMap<Dordera.ProdCom.Types.Model.Connection.IConnectionMode, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation>()
			.ConvertUsing(ConvertConnectionModeToConnectionInformation);

		#endregion

		#region Facade Workflow Service - Start Workflow Input

		// NodeProgrammingPackage goes through the programming package map registered next, where a
		// delegate decides the concrete package.
		CreateMap<Dordera.ProdCom.Types.Model.Node.IWriteNodeInput, ElvaRo.Core.ValueObjects.NodeAggregate.IWriteNodeInput, ElvaRo.Core.ValueObjects.NodeAggregate.WriteNodeInput>()
			.ForMember(dest => dest.NodeProgrammingPackage, opt => opt.MapFrom(src => src.NodeProgrammingPackage));

		// ConvertNodeProgrammingPackage handles the whole package, so nothing is matched by name
		// for this pair.
		CreateMap<Dordera.ProdCom.Types.Model.Software.INodeProgrammingPackage, ElvaRo.Core.ValueObjects.NodeAggregate.INodeProgrammingPackage>()
			.ConvertUsing(ConvertNodeProgrammingPackage);

		// Node on an ISO 14229 package converts through the ISO 14229 node map further down.
		CreateMap<Dordera.ProdCom.Types.Model.Software.IIso14229NodeProgrammingPackage, ElvaRo.Core.ValueObjects.NodeAggregate.IIso15765NodeProgrammingPackage, ElvaRo.Core.ValueObjects.NodeAggregate.Iso15765NodeProgrammingPackage>()
			.ForMember(dest => dest.Node, opt => opt.MapFrom(src => src.Node));

		// J1587 packages map their node through the J1587 node map and their software package
		// references by element type.
		CreateMap<Dordera.ProdCom.Types.Model.Software.IJ1587NodeProgrammingPackage, ElvaRo.Core.ValueObjects.NodeAggregate.IJ1587NodeProgrammingPackage, ElvaRo.Core.ValueObjects.NodeAggregate.J1587NodeProgrammingPackage>()
			.ForMember(dest => dest.Node, opt => opt.MapFrom(src => src.Node))
			.ForMember(dest => dest.SoftwarePackageReferences, opt => opt.MapFrom(src => src.SoftwarePackageReferences));

		// NodeName and Id both read the same NodeIdentifier, so they carry the same name through
		// the identifier maps. PhysicalAddress is an explicit ushort cast of SourceAddress; if
		// that member is a wider integer, the default unchecked context wraps values above 65535
		// instead of throwing, so 65536 becomes 0. MaximumResetTimes is left at its construction
		// default.
		CreateMap<Dordera.ProdCom.Types.Model.Node.IIso14229Node, ElvaRo.Core.ValueObjects.NodeAggregate.IIso15765CanNode, ElvaRo.Core.ValueObjects.NodeAggregate.Iso15765CanNode>()
			.ForMember(dest => dest.NodeName, opt => opt.MapFrom(src => src.NodeIdentifier))
			.ForMember(dest => dest.PhysicalAddress, opt => opt.MapFrom(src => (ushort)src.NodeIdentifier.SourceAddress))
			.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.NodeIdentifier))
			.ForMember(dest => dest.MaximumResetTimes, opt => opt.Ignore())
			.ForMember(dest => dest.PrimaryBootloader, opt => opt.MapFrom(src => src.PrimaryBootloader))
			.ForMember(dest => dest.SecondaryBootloader, opt => opt.MapFrom(src => src.SecondaryBootloader))
			.ForMember(dest => dest.MainSoftware, opt => opt.MapFrom(src => src.MainSoftware))
			.ForMember(dest => dest.MainHardware, opt => opt.MapFrom(src => src.MainHardware))
			.ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src.ProductIdentifier))
			.ForMember(dest => dest.ConnectionInformation, opt => opt.MapFrom(src => src.ConnectionInformation));

		// The core Id is taken from the facade NodeIdentifier, through the J1587 identifier map.
		CreateMap<Dordera.ProdCom.Types.Model.Node.IJ1587Node, ElvaRo.Core.ValueObjects.NodeAggregate.IJ1587Node, ElvaRo.Core.ValueObjects.NodeAggregate.J1587Node>()
			.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.NodeIdentifier))
			.ForMember(dest => dest.Downloader, opt => opt.MapFrom(src => src.Downloader))
			.ForMember(dest => dest.MainSoftware, opt => opt.MapFrom(src => src.MainSoftware))
			.ForMember(dest => dest.MainHardware, opt => opt.MapFrom(src => src.MainHardware))
			.ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom(src => src.ProductIdentifier))
			.ForMember(dest => dest.ConnectionInformation, opt => opt.MapFrom(src => src.ConnectionInformation));

		// Software and hardware map by member name only.
		CreateMap<Dordera.ProdCom.Types.Model.Node.ISoftware, ElvaRo.Core.ValueObjects.NodeAggregate.ISoftware, ElvaRo.Core.ValueObjects.NodeAggregate.Software>();

		CreateMap<Dordera.ProdCom.Types.Model.Node.IHardware, ElvaRo.Core.ValueObjects.NodeAggregate.IHardware, ElvaRo.Core.ValueObjects.NodeAggregate.Hardware>();

		// ChassisIdentifier is spelled out, and its value then goes through the chassis map
		// registered next.
		CreateMap<Dordera.ProdCom.Types.Model.Node.IProductIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.IProductIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.ProductIdentifier>()
			.ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src.ChassisIdentifier));

		CreateMap<Dordera.ProdCom.Types.Model.Node.IChassisIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.IChassisIdentifier, ElvaRo.Core.ValueObjects.NodeAggregate.ChassisIdentifier>();
		#endregion
		
		#region Value classes
		// ConvertValue picks the concrete core value for a facade IValue. The concrete value kinds
		// each also have a direct map below.
		CreateMap<Dordera.ProdCom.Types.Model.Value.IValue, ElvaRo.Core.ValueObjects.ValueAggregate.IValue>()
			.ConvertUsing(ConvertValue);

		// String values leave Encoding at the core class's construction default.
		CreateMap<Dordera.ProdCom.Types.Model.Value.IStringValue, ElvaRo.Core.ValueObjects.ValueAggregate.IStringValue, ElvaRo.Core.ValueObjects.ValueAggregate.StringValue>()
			// Mapping not supported, therefore consrtuct using and ignore there
			.ForMember(dest => dest.Encoding, opt => opt.Ignore());

		// Bool, enum, axis, array, bitfield and matrix values map by name with no overrides.
		CreateMap<Dordera.ProdCom.Types.Model.Value.IBoolValue, ElvaRo.Core.ValueObjects.ValueAggregate.IBoolValue, ElvaRo.Core.ValueObjects.ValueAggregate.BoolValue>();

		CreateMap<Dordera.ProdCom.Types.Model.Value.IEnumValue, ElvaRo.Core.ValueObjects.ValueAggregate.IEnumValue, ElvaRo.Core.ValueObjects.ValueAggregate.EnumValue>();

		CreateMap<Dordera.ProdCom.Types.Model.Value.IAxisValue, ElvaRo.Core.ValueObjects.ValueAggregate.IAxisValue, ElvaRo.Core.ValueObjects.ValueAggregate.AxisValue>();

		CreateMap<Dordera.ProdCom.Types.Model.Value.IArrayValue, ElvaRo.Core.ValueObjects.ValueAggregate.IArrayValue, ElvaRo.Core.ValueObjects.ValueAggregate.ArrayValue>();

		CreateMap<Dordera.ProdCom.Types.Model.Value.IBitfieldValue, ElvaRo.Core.ValueObjects.ValueAggregate.IBitfieldValue, ElvaRo.Core.ValueObjects.ValueAggregate.BitfieldValue>();

		CreateMap<Dordera.ProdCom.Types.Model.Value.IMatrixValue, ElvaRo.Core.ValueObjects.ValueAggregate.IMatrixValue, ElvaRo.Core.ValueObjects.ValueAggregate.MatrixValue>();

		// Every numeric value map ignores Unit, so core numeric values take no unit from the
		// facade. Their other members map by name.
		CreateMap<Dordera.ProdCom.Types.Model.Value.ISByteValue, ElvaRo.Core.ValueObjects.ValueAggregate.ISByteValue, ElvaRo.Core.ValueObjects.ValueAggregate.SByteValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IByteValue, ElvaRo.Core.ValueObjects.ValueAggregate.IByteValue, ElvaRo.Core.ValueObjects.ValueAggregate.ByteValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IShortValue, ElvaRo.Core.ValueObjects.ValueAggregate.IShortValue, ElvaRo.Core.ValueObjects.ValueAggregate.ShortValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IUShortValue, ElvaRo.Core.ValueObjects.ValueAggregate.IUShortValue, ElvaRo.Core.ValueObjects.ValueAggregate.UShortValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IIntegerValue, ElvaRo.Core.ValueObjects.ValueAggregate.IIntegerValue, ElvaRo.Core.ValueObjects.ValueAggregate.IntegerValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IUIntegerValue, ElvaRo.Core.ValueObjects.ValueAggregate.IUIntegerValue, ElvaRo.Core.ValueObjects.ValueAggregate.UIntegerValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.ILongValue, ElvaRo.Core.ValueObjects.ValueAggregate.ILongValue, ElvaRo.Core.ValueObjects.ValueAggregate.LongValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IULongValue, ElvaRo.Core.ValueObjects.ValueAggregate.IULongValue, ElvaRo.Core.ValueObjects.ValueAggregate.ULongValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IFloatValue, ElvaRo.Core.ValueObjects.ValueAggregate.IFloatValue, ElvaRo.Core.ValueObjects.ValueAggregate.FloatValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Value.IDoubleValue, ElvaRo.Core.ValueObjects.ValueAggregate.IDoubleValue, ElvaRo.Core.ValueObjects.ValueAggregate.DoubleValue>()
			.ForMember(dest => dest.Unit, opt => opt.Ignore());

		// Struct and blob values need no member overrides.
		CreateMap<Dordera.ProdCom.Types.Model.Value.IStructValue, ElvaRo.Core.ValueObjects.ValueAggregate.IStructValue, ElvaRo.Core.ValueObjects.ValueAggregate.StructValue>();

		CreateMap<Dordera.ProdCom.Types.Model.Value.IBlobValue, ElvaRo.Core.ValueObjects.ValueAggregate.IBlobValue, ElvaRo.Core.ValueObjects.ValueAggregate.BlobValue>();
		
		#endregion

		// Converts a whole array at once through ConvertControlParameterInput rather than element
		// by element, producing a read-only list of core control inputs.
		CreateMap<Dordera.ProdCom.Types.Model.Parameter.IControlParameterInput[], IReadOnlyList<ElvaRo.Core.ValueObjects.ParameterAggregate.IControlParameterInput>>()
			.ConvertUsing(ConvertControlParameterInput);

		// File information maps by member names.
		CreateMap<Dordera.ProdCom.Types.Model.File.IFileInformation, ElvaRo.Core.ValueObjects.FileAggregate.IFileInformation, ElvaRo.Core.ValueObjects.FileAggregate.FileInformation>();

		// The core PCMD type is whatever ConvertPcmd returns.
		CreateMap<Dordera.ProdCom.Types.Model.Routine.PcmdType, ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType>()
			.ConvertUsing(ConvertPcmd);
		
		// Product service headers map by member names.
		CreateMap<Dordera.ProdCom.Types.Services.ProductService.IHeader, ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader, ElvaRo.Core.ValueObjects.ProdComAggregate.Header>();

		#region Package

		// Input, Output and Method each go through the map registered for their types: the input
		// and output query maps and, for an HttpMethodType source, the HttpMethod map.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IPackageQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IPackageQuery, ElvaRo.Core.ValueObjects.PackageAggregate.PackageQuery>()
			.ForMember(dest => dest.Input, opt => opt.MapFrom(src => src.Input))
			.ForMember(dest => dest.Output, opt => opt.MapFrom(src => src.Output))
			.ForMember(dest => dest.Method, opt => opt.MapFrom(src => src.Method));

		// ConvertHttpMethod turns the facade method enum into a System.Net.Http.HttpMethod
		// instance.
		CreateMap<Dordera.ProdCom.Types.Model.Package.HttpMethodType, System.Net.Http.HttpMethod>()
			.ConvertUsing(ConvertHttpMethod);

		// Input queries are converted by ConvertInputQuery. The JSON, Gql and XML query maps that
		// follow are direct name-matched maps.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IInputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IInputQuery>()
			.ConvertUsing(ConvertInputQuery);

		CreateMap<Dordera.ProdCom.Types.Model.Package.IJsonInputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IJsonInputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.JsonInputQuery>();

		CreateMap<Dordera.ProdCom.Types.Model.Package.IGqlInputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IGqlInputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.GqlInputQuery>();

		CreateMap<Dordera.ProdCom.Types.Model.Package.IXmlInputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IXmlInputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.XmlInputQuery>();

		// Output queries use ConvertOutputQuery, with direct JSON and XML maps after it.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IOutputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IOutputQuery>()
			.ConvertUsing(ConvertOutputQuery);

		CreateMap<Dordera.ProdCom.Types.Model.Package.IJsonOutputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IJsonOutputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.JsonOutputQuery>();

		CreateMap<Dordera.ProdCom.Types.Model.Package.IXmlOutputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.IXmlOutputQuery, ElvaRo.Core.ValueObjects.PackageAggregate.XmlOutputQuery>();

		// Packages takes each element of PackageRequests through the package-request map
		// registered next.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IPrepareOfflineRequest, ElvaRo.Core.ValueObjects.PackageAggregate.IPrepareOfflineInput, ElvaRo.Core.ValueObjects.PackageAggregate.PrepareOfflineInput>()
			.ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src.ChassisIdentifier))
			.ForMember(dest => dest.Packages, opt => opt.MapFrom(src => src.PackageRequests));

		// ConvertOperationPackageRequest converts a package request into a core package input.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IPackageRequest, ElvaRo.Core.ValueObjects.PackageAggregate.IPackageInput>()
			.ConvertUsing(ConvertOperationPackageRequest);

		// Id is ignored and left at its construction default. RequestedNodeIds reads
		// RequestedNodeIdentifierList, and Operation goes through the operation map below.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IVswdPackageRequest, ElvaRo.Core.ValueObjects.PackageAggregate.IVswdPackageInput, ElvaRo.Core.ValueObjects.PackageAggregate.VswdPackageInput>()
			.ForMember(dest => dest.Id, opt => opt.Ignore())
			.ForMember(dest => dest.RequestedNodeIds, opt =>
				opt.MapFrom(src => src.RequestedNodeIdentifierList))
			.ForMember(dest => dest.Operation, opt => opt.MapFrom(src => src.Operation));

		// Operation and fault package inputs also leave Id at construction defaults and match the
		// rest by name.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IOperationPackageRequest, ElvaRo.Core.ValueObjects.PackageAggregate.IOperationPackageInput, ElvaRo.Core.ValueObjects.PackageAggregate.OperationPackageInput>()
			.ForMember(dest => dest.Id, opt => opt.Ignore());

		CreateMap<Dordera.ProdCom.Types.Model.Package.IFaultPackageRequest, ElvaRo.Core.ValueObjects.PackageAggregate.IFaultPackageInput, ElvaRo.Core.ValueObjects.PackageAggregate.FaultPackageInput>()
			.ForMember(dest => dest.Id, opt => opt.Ignore());

		// Iso15765Nodes is filled from Iso14229Nodes, and each node goes through the node map that
		// matches its element types.
		CreateMap<Dordera.ProdCom.Types.Model.Vswd.IOperation, ElvaRo.Core.ValueObjects.VswdAggregate.IVswdOperation, ElvaRo.Core.ValueObjects.VswdAggregate.VswdOperation>()
			.ForMember(dest => dest.Iso15765Nodes, opt => opt.MapFrom(src => src.Iso14229Nodes))
			.ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type));

		// Replace-node information carries its NodeIdentifier across through the identifier maps.
		CreateMap<Dordera.ProdCom.Types.Model.Vswd.IReplaceNodeInformation, ElvaRo.Core.ValueObjects.VswdAggregate.IReplaceNodeInformation, ElvaRo.Core.ValueObjects.VswdAggregate.ReplaceNodeInformation>()
			.ForMember(dest => dest.NodeIdentifier, opt => opt.MapFrom(src => src.NodeIdentifier));

		// Language variants map by name to core variants.
		CreateMap<Dordera.ProdCom.Types.Model.Vswd.ILanguageVariant, ElvaRo.Core.ValueObjects.VswdAggregate.IVariant, ElvaRo.Core.ValueObjects.VswdAggregate.Variant>();

		// Report requests take the chassis id, HTTP method and body. The body goes through the
		// report body map registered next.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IOperationReportRequest, ElvaRo.Core.ValueObjects.PackageAggregate.IOperationReportInput, ElvaRo.Core.ValueObjects.PackageAggregate.OperationReportInput>()
			.ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src.ChassisIdentifier))
			.ForMember(dest => dest.HttpMethod, opt => opt.MapFrom(src => src.HttpMethod))
			.ForMember(dest => dest.Body, opt => opt.MapFrom(src => src.Body));

		// Report bodies copy Type and Content explicitly.
		CreateMap<Dordera.ProdCom.Types.Model.Package.IReportBody, ElvaRo.Core.ValueObjects.PackageAggregate.IReportBody, ElvaRo.Core.ValueObjects.PackageAggregate.ReportBody>()
			.ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Type))
			.ForMember(dest => dest.Content, opt => opt.MapFrom(src => src.Content));

		#endregion
	}
}

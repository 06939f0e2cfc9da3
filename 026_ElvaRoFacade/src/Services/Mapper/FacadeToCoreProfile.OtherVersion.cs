/*
 * Registers AutoMapper rules that turn the public ProdCom device, fault, node, parameter, value,
 * package and report request models into ElvaRo core value objects. Most rules either rename
 * members with ForMember or build the target through ConstructUsing. Nested values are converted
 * by calling back into ctx.Mapper, so one Map call can pass through several of these rules, for
 * example from a write-node request to its programming package, then to its node, then to that
 * node's software and connection information. Nodes without an active software version get
 * placeholder Software and Hardware built from the node name. The profile keeps no state of its
 * own and only configures the mapper.
 */
using System;
using System.Linq;
using AutoMapper;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Device;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Software;
using Dordera.ProdCom.Types.Model.Value;
using Dordera.ProdCom.Types.Model.Vswd;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.ValueObjects.VswdAggregate;
using ElvaRo.Facade.Domain;

namespace ElvaRo.Facade.Services.Mapper;

internal partial class FacadeToCoreProfile : Profile
{
    /// <summary>
    /// Runs when AutoMapper loads the profile; each CreateMap registers one source-to-destination
    /// type pair, and later Map calls look it up by those types.
    /// </summary>
    public FacadeToCoreProfile()
    {
        // Maps the public device, fault, node, parameter, value and request models onto the core
        // value objects. Maps that use ConstructUsing build their targets through constructors,
        // and nested models go through ctx.Mapper, so they need their own maps in this profile.
        CreateMap<Dordera.ProdCom.Types.Model.Device.Vocom2Adapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2.Vocom2Adapter>()
            .ForMember(opt => opt.Type, opt => opt.MapFrom(src => src.AdapterType))
            .ForMember(opt => opt.AuthenticationMethod, opt => opt.MapFrom(src => src.AuthenticationMethod));

        // The SOVD adapter's Url becomes AdapterReachableUrl and TokenUrlStr becomes TokenUrl; the
        // other destination members are left to AutoMapper's same-name matching.
        CreateMap<Dordera.ProdCom.Types.Model.Device.SovdAdapter, ElvaRo.Core.ValueObjects.AdapterAggregate.Sovd.SovdAdapter>()
            .ForMember(opt => opt.AdapterReachableUrl, opt => opt.MapFrom(src => src.Url))
            .ForMember(opt => opt.TokenUrl, opt => opt.MapFrom(src => src.TokenUrlStr));

        // For both fault identifier kinds, the source Identifier is written to the core Value.
        CreateMap<Dordera.ProdCom.Types.Model.Fault.J1587FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.J1587.J1587FaultIdentifier>()
            .ForMember(opt => opt.Value, opt => opt.MapFrom(src => src.Identifier));

        CreateMap<Dordera.ProdCom.Types.Model.Fault.J1939FaultIdentifier, ElvaRo.Core.ValueObjects.FaultAggregate.J1939.J1939FaultIdentifier>()
            .ForMember(opt => opt.Value, opt => opt.MapFrom(src => src.Identifier));

        // ConvertUsing replaces member mapping entirely, so the node name is the only source data
        // that reaches NodeName.
        CreateMap<Iso14229NodeIdentifier, NodeName>()
            .ConvertUsing((src, dest, ctx) => new NodeName(src.Name));

        // The J1587 node identifier reduces to its Mid, which is copied into Value.
        CreateMap<J1587NodeIdentifier, Mid>()
            .ForMember(opt => opt.Value, opt => opt.MapFrom(src => src.Mid));

        // The core fault status filter is constructed by ConvertFaultReaderFilter from the readout
        // type.
        CreateMap<FaultReadoutType, FaultStatusFilter>()
            .ConstructUsing(ConvertFaultReaderFilter);

        // There are no member rules here, so AutoMapper's built-in enum conversion decides the
        // target member.
        CreateMap<Dordera.ProdCom.Types.Model.Node.NodeResetType, ElvaRo.Core.ValueObjects.NodeAggregate.NodeResetType>();

        // Values and Node go to the constructor as they are, without passing through the mapper.
        CreateMap<IWriteParameterInputGroup, WriteParameterInput>()
            .ConstructUsing((src, ctx) => new WriteParameterInput(src.Values, src.Node));

        // Each read request becomes a list input with exactly one filter, built by
        // MapGroupIdFilter from GroupId and wrapped in a one-element array.
        CreateMap<IReadParameterInputGroup, ListParameterInput>()
            .ConstructUsing((src, ctx) => new ListParameterInput(new[] { MapGroupIdFilter(src.GroupId) }, src.Node));

        // ParameterIds and Node are handed to the constructor unmapped.
        CreateMap<IMonitorParameterInput, MonitorParameterInput>()
            .ConstructUsing((src, ctx) => new MonitorParameterInput(src.ParameterIds, src.Node));

        // Worked case: ReadAdvanced becomes AllowRead | Advanced, so the filter carries both
        // flags. Read carries only AllowRead. ReadCurrentValue gives a filter whose flags are
        // null. Any other value throws ArgumentOutOfRangeException during mapping.
        CreateMap<ReadParameterType, PolicyFlagsFilter>()
            .ConstructUsing((src, ctx) => new PolicyFlagsFilter(src switch
            {
                ReadParameterType.ReadCurrentValue => null,
                ReadParameterType.Read => PolicyFlags.AllowRead,
                ReadParameterType.ReadAdvanced => PolicyFlags.AllowRead | PolicyFlags.Advanced,
                _ => throw new ArgumentOutOfRangeException(nameof(src), src, null)
            }));

        // The identifier's Id is first mapped to the core IParameterId, so its runtime type must
        // have a matching map, and the result is then wrapped in the filter.
        CreateMap<IParameterIdentifier, ParameterIdFilter>()
            .ConstructUsing((src, ctx) => new ParameterIdFilter(ctx.Mapper.Map<IParameterId>(src.Id)));

        // The PGN number is converted to uint before it is stored in Value.
        CreateMap<PgnParameterIdentifier, Pgn>()
            .ForMember(opt => opt.Value, opt => opt.MapFrom(src => (uint)src.Pgn));

        // Used where the destination is the nullable form. A null source gives null rather than a
        // constructed Pgn, and a non-null source gets the same uint conversion as the map above.
        CreateMap<PgnParameterIdentifier, Pgn?>()
            .ConvertUsing(src => src == null ? null : new Pgn((uint)src.Pgn));

        // For ISO 14229 connection speeds, the source Id fills ProtocolEntries and
        // InternetConnectivityType fills InternetConnectivity. Iso13400Information is carried
        // across, and its nested value is mapped by the mapper if its types differ.
        CreateMap<IIso14229ConnectionSpeed, Iso15765CanConnectionInformation>()
            .ForMember(opt => opt.ProtocolEntries, opt => opt.MapFrom(src => src.Id))
            .ForMember(opt => opt.Protocol, opt => opt.MapFrom(src => src.Protocol))
            .ForMember(opt => opt.ConnectionMode, opt => opt.MapFrom(src => src.ConnectionMode))
            .ForMember(opt => opt.Connected, opt => opt.MapFrom(src => src.Connected))
            .ForMember(opt => opt.InternetConnectivity, opt => opt.MapFrom(src => src.InternetConnectivityType))
            .ForMember(opt => opt.Iso13400Information, opt => opt.MapFrom(src => src.Iso13400Information));

        // The J1587 rule maps protocol, mode, connectivity and connected state. Unlike the J1939
        // rule below, it has no CAN information member.
        CreateMap<IJ1587ConnectionSpeed, J1587ConnectionInformation>()
            .ForMember(opt => opt.Protocol, opt => opt.MapFrom(src => src.Protocol))
            .ForMember(opt => opt.ConnectionMode, opt => opt.MapFrom(src => src.ConnectionMode))
            .ForMember(opt => opt.InternetConnectivity, opt => opt.MapFrom(src => src.InternetConnectivityType))
            .ForMember(opt => opt.Connected, opt => opt.MapFrom(src => src.Connected));

        // For J1939, Iso15765CanInformation is carried across with the rest, so a J1939 connection
        // can hold CAN details.
        CreateMap<IJ1939ConnectionSpeed, J1939ConnectionInformation>()
            .ForMember(opt => opt.Protocol, opt => opt.MapFrom(src => src.Protocol))
            .ForMember(opt => opt.ConnectionMode, opt => opt.MapFrom(src => src.ConnectionMode))
            .ForMember(opt => opt.Iso15765CanInformation, opt => opt.MapFrom(src => src.Iso15765CanInformation))
            .ForMember(opt => opt.InternetConnectivity, opt => opt.MapFrom(src => src.InternetConnectivityType));

        // Before the constructor runs, the nested package is converted by the same mapper to the
        // core INodeProgrammingPackage.
        CreateMap<IWriteNodeInput, WriteNodeInput>()
            .ConstructUsing((src, ctx) => new WriteNodeInput(ctx.Mapper.Map<INodeProgrammingPackage>(src.ProgrammingPackage)));

        // The node inside the package is mapped to IIso15765CanNode before the core package is
        // built around it.
        CreateMap<IIso14229NodeProgrammingPackage, Iso15765NodeProgrammingPackage>()
            .ConstructUsing((src, ctx) => new Iso15765NodeProgrammingPackage(ctx.Mapper.Map<IIso15765CanNode>(src.Node)));

        // The node is mapped to the core J1587 node, while Configuration is passed through
        // unmapped.
        CreateMap<IJ1587NodeProgrammingPackage, J1587NodeProgrammingPackage>()
            .ConstructUsing((src, ctx) => new J1587NodeProgrammingPackage(ctx.Mapper.Map<ElvaRo.Core.ValueObjects.NodeAggregate.IJ1587Node>(src.Node), src.Configuration));

        // Turns a public ISO 14229 node into a core ISO 15765 CAN node. NodeId is built from the
        // identifier's SourceAddress as a physical-address id. ConnectionInformation comes from
        // mapping ConnectionSpeed with the registered connection maps.
        CreateMap<IIso14229Node, Iso15765CanNode>()
            .ForMember(opt => opt.NodeId, opt => opt.MapFrom(src => new PhysicalAddressNodeId(src.NodeIdentifier.SourceAddress)))
            .ForMember(opt => opt.NodeName, opt => opt.MapFrom(src => src.NodeIdentifier.Name))
            .ForMember(opt => opt.MaximumResetTimes, opt => opt.MapFrom(src => src.MaximumResetTimes))
            .ForMember(opt => opt.Software, opt =>
            {
                // Software has one rule that checks ActivateSoftwareVersion. It copies the active
                // software version when one is present.
                // With no active software version, a placeholder Software is built that carries
                // only the node name, and its other three arguments are null.
                opt.MapFrom((src, dest, member, ctx) => src.ActivateSoftwareVersion != null
                    ? ctx.Mapper.Map<Software>(src.ActivateSoftwareVersion)
                    : new Software(null, src.NodeIdentifier.Name.Name, null, null));
            })
            .ForMember(opt => opt.Hardware, opt =>
            {
                // Hardware gets a value only when there is no active software version. The
                // placeholder uses empty hardware and software information plus the node name.
                opt.PreCondition(src => src.ActivateSoftwareVersion == null);
                // Worked case: a node named N with no active software gets Software(null, N, null,
                // null) and Hardware(empty information, N). With an active version, Software is
                // mapped from that version and this rule assigns nothing to Hardware.
                opt.MapFrom(src => new Hardware(new HardwareSoftwareInformation(null, null), src.NodeIdentifier.Name.Name));
            })
            .ForMember(opt => opt.ProductIdentifier, opt =>
            {
                // The precondition stops the constructor below from dereferencing a null
                // ActiveProductIdentifier. A null source leaves ProductIdentifier without a value
                // from this rule.
                opt.PreCondition(src => src.ActiveProductIdentifier != null);
                // The five identifier values are passed to the constructor in this order.
                // ChassisId goes in raw here, while the IProductIdentifier map below wraps it in
                // ChassisIdentifier.
                opt.MapFrom(src => new ProductIdentifier(src.ActiveProductIdentifier.ProductName, src.ActiveProductIdentifier.SoftwarePartNumber, src.ActiveProductIdentifier.SerialNumber, src.ActiveProductIdentifier.ChassisId, src.ActiveProductIdentifier.ModelYear));
            })
            .ForMember(opt => opt.ConnectionInformation, opt => opt.MapFrom(src => src.ConnectionSpeed));

        // ProductIdentifier and Software are mapped here without guards, so null sources flow
        // through whatever maps are registered for them.
        CreateMap<Dordera.ProdCom.Types.Model.Node.IJ1587Node, J1587Node>()
            .ForMember(opt => opt.NodeId, opt => opt.MapFrom(src => src.NodeIdentifier.Mid))
            .ForMember(opt => opt.Software, opt => opt.MapFrom(src => src.ActivateSoftwareVersion))
            .ForMember(opt => opt.Hardware, opt =>
            {
                // This follows the ISO 14229 node rule above: Hardware is filled with a name-only
                // placeholder only when no active software version is given.
                opt.PreCondition(src => src.ActivateSoftwareVersion == null);
                // The placeholder name is read from the same Mid that supplies NodeId.
                opt.MapFrom(src => new Hardware(new HardwareSoftwareInformation(null, null), src.NodeIdentifier.Mid.Name));
            })
            .ForMember(opt => opt.ProductIdentifier, opt => opt.MapFrom(src => src.ActiveProductIdentifier))
            .ForMember(opt => opt.ConnectionInformation, opt => opt.MapFrom(src => src.ConnectionSpeed));

        // ChassisId is wrapped in a ChassisIdentifier, and the other product members are matched
        // by name.
        CreateMap<Dordera.ProdCom.Types.Model.Node.IProductIdentifier, ProductIdentifier>()
            .ForMember(opt => opt.ChassisIdentifier, opt => opt.MapFrom(src => new ChassisIdentifier(src.ChassisId)));

        // A string value keeps its Encoding, where the numeric values below carry a Unit instead.
        CreateMap<Dordera.ProdCom.Types.Model.Value.IStringValue, StringValue>()
            .ConstructUsing((src, ctx) => new StringValue(src.Value, src.Encoding));

        // From here through double, each source value interface has exactly one core type. Each
        // map passes Value and Unit to that type's constructor, so the target type is chosen by
        // the source interface.
        CreateMap<Dordera.ProdCom.Types.Model.Value.ISByteValue, SByteValue>()
            .ConstructUsing((src, ctx) => new SByteValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IByteValue, ByteValue>()
            .ConstructUsing((src, ctx) => new ByteValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IShortValue, ShortValue>()
            .ConstructUsing((src, ctx) => new ShortValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IUShortValue, UShortValue>()
            .ConstructUsing((src, ctx) => new UShortValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IIntegerValue, IntegerValue>()
            .ConstructUsing((src, ctx) => new IntegerValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IUIntegerValue, UIntegerValue>()
            .ConstructUsing((src, ctx) => new UIntegerValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.ILongValue, LongValue>()
            .ConstructUsing((src, ctx) => new LongValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IULongValue, ULongValue>()
            .ConstructUsing((src, ctx) => new ULongValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IFloatValue, FloatValue>()
            .ConstructUsing((src, ctx) => new FloatValue(src.Value, src.Unit));

        CreateMap<Dordera.ProdCom.Types.Model.Value.IDoubleValue, DoubleValue>()
            .ConstructUsing((src, ctx) => new DoubleValue(src.Value, src.Unit));

        // Input and Output are each mapped to their core query interfaces, and Method is passed as
        // it is.
        CreateMap<IPackageQuery, PackageQuery>()
            .ConstructUsing((src, ctx) => new PackageQuery(ctx.Mapper.Map<IInputQuery>(src.Input), ctx.Mapper.Map<IOutputQuery>(src.Output), src.Method));

        // PackageInputs and Chassis reach the constructor without going through the mapper.
        CreateMap<IPrepareOfflineRequest, PrepareOfflineInput>()
            .ConstructUsing((src, ctx) => new PrepareOfflineInput(src.PackageInputs, src.Chassis));

        // Only Operation is mapped, through the IOperation rule below. NodeIds and Id are passed
        // as they are.
        CreateMap<IVswdPackageRequest, VswdPackageInput>()
            .ConstructUsing((src, ctx) => new VswdPackageInput(src.NodeIds, ctx.Mapper.Map<IVswdOperation>(src.Operation), src.Id));

        // The operation and fault package inputs are both constructed from PackageId alone.
        CreateMap<IOperationPackageRequest, OperationPackageInput>()
            .ConstructUsing((src, ctx) => new OperationPackageInput(src.PackageId));

        CreateMap<IFaultPackageRequest, FaultPackageInput>()
            .ConstructUsing((src, ctx) => new FaultPackageInput(src.PackageId));

        // Cast only reinterprets each vehicle node and does no mapping, so every element must
        // already implement IIso15765CanNode; any other element throws InvalidCastException when
        // the array is built. Missing charging dates default to the moment of mapping, in local
        // time with its offset: the start becomes now and the end becomes exactly one day later.
        CreateMap<IOperation, VswdOperation>()
            .ConstructUsing((src, ctx) => new VswdOperation(src.PackageId, src.VehicleNodes.Cast<IIso15765CanNode>().Cast<INode<ElvaRo.Core.ValueObjects.NodeAggregate.NodeId, ElvaRo.Core.ValueObjects.ArchitectureAggregate.IIso15765CanConnectionInformation>>().ToArray(), ctx.Mapper.Map<VswdAction>(src.Action), src.StartChargingDate ?? DateTimeOffset.Now, src.EndChargingDate ?? DateTimeOffset.Now.AddDays(1)));

        // OldNode and NewNode are handed to the constructor unmapped.
        CreateMap<IReplaceNodeInformation, ReplaceNodeInformation>()
            .ConstructUsing((src, ctx) => new ReplaceNodeInformation(src.OldNode, src.NewNode));

        // Only the chassis id string is copied from Chassis. A null Chassis throws
        // NullReferenceException.
        CreateMap<IOperationReportRequest, OperationReportInput>()
            .ConstructUsing((src, ctx) => new OperationReportInput(new ChassisIdentifier(src.Chassis.ChassisId), ctx.Mapper.Map<HttpMethodType>(src.Method), ctx.Mapper.Map<ReportBody>(src.Body)));

        // The content type is cast through int, so the core member chosen is the one with the same
        // numeric value, not the same name.
        CreateMap<IReportBody, ReportBody>()
            .ConstructUsing((src, ctx) => new ReportBody((ContentType)(int)src.Type, src.Body));
    }
}

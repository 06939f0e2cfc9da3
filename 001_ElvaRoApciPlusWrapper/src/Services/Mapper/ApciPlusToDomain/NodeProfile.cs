/*
 * Configures AutoMapper maps that turn ApciPlus command output (progress reports, completion
 * events, result sets and the Tea2, Tea2Plus and DoIP entities inside them) into the wrapper's
 * domain responses and entities. Progress sources yield a response carrying the reported
 * percentage with Cancelled set to false, while completion and result sources set Progress to 100.
 * Nested entities such as nodes, identifications and components are resolved by further maps
 * registered in the same constructor, so the private converters call ctx.Mapper.Map and rely on
 * those registrations. Sources typed by a shared interface are dispatched on their runtime type to
 * the matching Tea2 or Tea2Plus map.
 */
using System.ComponentModel;
using System.Collections.Immutable;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;
using Torronix.ApciPlus.Architecture.Commands.SetEcuNormalMode;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
using IComponent = ElvaRo.ApciPlusWrapper.Domain.IComponent;
using Component = ElvaRo.ApciPlusWrapper.Domain.Component;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

/// <summary>
///     Describes operations to map between ApciPlus entities and Domain entities.
/// </summary>
public class NodeProfile : Profile
{
    /// <summary>
    ///     Constructor.
    /// </summary>
    public NodeProfile()
    {
        // Progress reports from a DoIP entity request go through a custom converter, which sets
        // only Progress and leaves DoipEntities at its default.
        this.CreateMap<DoipEntityRequestProgress, ITea2PlusDoipEntityResponse, Tea2PlusDoipEntityResponse>()
            .ConvertUsing(ConvertDoipEntityRequestProgressChangedArgsToDoipEntityResponse);
        // Final DoIP results become a response with Progress 100, and the entity list is produced
        // through the IDoipEntityResults to list map registered near the end of this constructor.
        this.CreateMap<IDoipEntityResults, ITea2PlusDoipEntityResponse, Tea2PlusDoipEntityResponse>()
            .ConvertUsing(ConvertDoipEntityResultsToDoipEntityResponse);

        // An intermediate progress event copies ProgressPercentage, so a report of 40 gives
        // Progress 40. Cancelled is forced to false, and Error is ignored because
        // ProgressChangedEventArgs has no error to carry.
        _ = this.CreateMap<ProgressChangedEventArgs, ITea2PlusExtendedSessionResponse, Tea2PlusExtendedSessionResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error,
                opt => opt.Ignore());

        // A completion event always reports 100 percent. Cancelled and Error are taken from the
        // event.
        _ = this.CreateMap<AsyncCompletedEventArgs, ITea2PlusExtendedSessionResponse, Tea2PlusExtendedSessionResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(src => src.Cancelled))
            .ForMember(dest => dest.Error,
                opt => opt.MapFrom(src => src.Error));

        // Same shape as the extended session progress map: percentage copied, Cancelled false,
        // Error ignored.
        _ = this.CreateMap<ProgressChangedEventArgs, ITea2PlusSessionPumpResponse, Tea2PlusSessionPumpResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error,
                opt => opt.Ignore());

        // Completion reports 100 percent, with Cancelled and Error taken from the event.
        _ = this.CreateMap<AsyncCompletedEventArgs, ITea2PlusSessionPumpResponse, Tea2PlusSessionPumpResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(src => src.Cancelled))
            .ForMember(dest => dest.Error,
                opt => opt.MapFrom(src => src.Error));

        // Reset node progress follows the same pattern as the session maps above.
        _ = this.CreateMap<ProgressChangedEventArgs, ITea2PlusResetNodeResponse, Tea2PlusResetNodeResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error,
                opt => opt.Ignore());

        // Reset node completion reports 100 percent, with Cancelled and Error taken from the event.
        _ = this.CreateMap<AsyncCompletedEventArgs, ITea2PlusResetNodeResponse, Tea2PlusResetNodeResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(src => src.Cancelled))
            .ForMember(dest => dest.Error,
                opt => opt.MapFrom(src => src.Error));

        // Node request progress uses a converter because only nodes of the Tea2Plus kind are kept;
        // the Tea2 converter below filters the same source for the other kind.
        this.CreateMap<NodeRequestProgress, ITea2PlusNodeResponse, Tea2PlusNodeResponse>().ConvertUsing(
            ConvertNodeRequestProgressChangedArgsToTea2PlusNodeResponse);
        // Final node results for Tea2Plus; the converter sets Progress 100 and keeps only
        // Tea2PlusNode entries.
        this.CreateMap<INodeResults, ITea2PlusNodeResponse, Tea2PlusNodeResponse>().ConvertUsing(
             ConvertNodeResultsToTea2PlusNodeResponse);

        // The same NodeRequestProgress source type can also produce a Tea2 response; which map
        // runs depends on the destination type requested by the caller.
        this.CreateMap<NodeRequestProgress, ITea2NodeResponse, Tea2NodeResponse>().ConvertUsing
            (ConvertNodeRequestProgressChangedArgsToTea2NodeResponse);
        // Final node results for Tea2, keeping only Tea2Node entries.
        this.CreateMap<INodeResults, ITea2NodeResponse, Tea2NodeResponse>().ConvertUsing
            (ConvertNodeResultsToTea2NodeResponse);

        // LoginStatusUnknown is ignored here, so progress responses never report it; only the
        // results map below fills it.
        _ = this.CreateMap<SetEcuNormalModeProgress, ITea2SetEcuNormalModeResponse, Tea2SetEcuNormalModeResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.LoginStatusUnknown,
                opt => opt.Ignore())
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error,
                opt => opt.Ignore());

        // LoginStatusUnknown is mapped from the whole results object, which works only because the
        // ISetEcuNormalModeResults to bool map below extracts the flag; removing that map breaks
        // this member.
        _ = this.CreateMap<ISetEcuNormalModeResults, ITea2SetEcuNormalModeResponse, Tea2SetEcuNormalModeResponse>()
            .ForMember(dest => dest.Progress,
                opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.LoginStatusUnknown,
                opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Cancelled,
                opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error,
                opt => opt.Ignore());


        // Supplies the bool conversion used by the LoginStatusUnknown member above, reading the
        // flag off the results object.
        CreateMap<ISetEcuNormalModeResults, bool>().ConvertUsing(src => src.LoginStatusUnknown);

        // Every listed member is copied by name, and each nested type (identification, node id,
        // name, capabilities, assembly, reset times and so on) needs its own map in this profile
        // for the copy to succeed.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode, ITea2PlusNode, Tea2PlusNode>()
            .ForMember(dest => dest.NodeName,
                opt => opt.MapFrom(src => src.NodeName))
            .ForMember(dest => dest.Identification,
                opt => opt.MapFrom(src => src.Identification))
            .ForMember(dest => dest.Id,
                opt => opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.Parameters,
                opt => opt.MapFrom(src => src.Parameters))
            .ForMember(dest => dest.Fingerprints,
                opt => opt.MapFrom(src => src.Fingerprints))
            .ForMember(dest => dest.Faults,
                opt => opt.MapFrom(src => src.Faults))
            .ForMember(dest => dest.Tests,
                opt => opt.MapFrom(src => src.Tests))
            .ForMember(dest => dest.ParameterContext,
                opt => opt.MapFrom(src => src.ParameterContext))
            .ForMember(dest => dest.Capabilities,
                opt => opt.MapFrom(src => src.Capabilities))
            .ForMember(dest => dest.DtcFormat,
                opt => opt.MapFrom(src => src.DtcFormat))
            .ForMember(dest => dest.DtcStatusAvailabilityMask,
                opt => opt.MapFrom(src => src.DtcStatusAvailabilityMask))
            .ForMember(dest => dest.Assembly,
                opt => opt.MapFrom(src => src.Assembly))
            .ForMember(dest => dest.MaximumResetTimes,
                opt => opt.MapFrom(src => src.MaximumResetTimes));

        // Parameters is ignored, so a mapped Tea2Node keeps whatever default the domain Tea2Node
        // gives that member.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2.Tea2Node, ITea2Node, Tea2Node>()
            .ForMember(dest => dest.Parameters,
                opt => opt.Ignore())
            .ForMember(dest => dest.Identification,
                opt => opt.MapFrom(src => src.Identification))
            .ForMember(dest => dest.Id,
                opt => opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.Fingerprints,
                opt => opt.MapFrom(src => src.Fingerprints))
            .ForMember(dest => dest.Faults,
                opt => opt.MapFrom(src => src.Faults))
            .ForMember(dest => dest.ParameterContext,
                opt => opt.MapFrom(src => src.ParameterContext));

        // A node typed only by the shared INode interface is dispatched by ConvertNode to the Tea2
        // or Tea2Plus map according to its runtime type.
        CreateMap<Torronix.ApciPlus.Architecture.Entities.INode, INode>().ConvertUsing(ConvertNode);

        // The two concrete id maps below are the targets that ConvertNodeId dispatches to.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ITea2PlusNodeId, ITea2PlusNodeId, Tea2PlusNodeId>();
        _ = this.CreateMap<Torronix.ApciPlus.Tea2.Tea2NodeId, ITea2NodeId, Tea2NodeId>();
        // Ids typed only by the shared INodeId interface go through ConvertNodeId, which picks the
        // Tea2 or Tea2Plus map by runtime type.
        CreateMap<Torronix.ApciPlus.Architecture.Entities.INodeId, INodeId>().ConvertUsing(ConvertNodeId);
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.NodeName, INodeName, NodeName>();
        // The source property VIN differs in casing from the destination Vin, so it is mapped
        // explicitly; the value then goes through the VehicleIdentificationNumber map below.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.EcuIdentification, ITea2PlusEcuIdentification, Tea2PlusEcuIdentification>()
            .ForMember(dest => dest.HardwareComponents,
                opt => opt.MapFrom(src => src.HardwareComponents))
            .ForMember(dest => dest.SoftwareComponents,
                opt => opt.MapFrom(src => src.SoftwareComponents))
            .ForMember(dest => dest.DataComponents,
                opt => opt.MapFrom(src => src.DataComponents))
            .ForMember(dest => dest.BuildComponents,
                opt => opt.MapFrom(src => src.BuildComponents))
            .ForMember(dest => dest.ChassisId,
                opt => opt.MapFrom(src => src.ChassisId))
            .ForMember(dest => dest.Vin,
                opt => opt.MapFrom(src => src.VIN))
            .ForMember(dest => dest.Exceptions,
                opt => opt.MapFrom(src => src.Exceptions))
            .ForMember(dest => dest.NodeName,
                opt => opt.MapFrom(src => src.NodeName));

        // Include makes an IEcuIdentification whose runtime type is EcuIdentification use the
        // concrete map above; both maps list the same members so either path fills the same
        // fields.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.IEcuIdentification, ITea2PlusEcuIdentification, Tea2PlusEcuIdentification>()
            .Include<Torronix.ApciPlus.Tea2Plus.Entities.EcuIdentification, Tea2PlusEcuIdentification>()
            .ForMember(dest => dest.HardwareComponents,
                opt => opt.MapFrom(src => src.HardwareComponents))
            .ForMember(dest => dest.SoftwareComponents,
                opt => opt.MapFrom(src => src.SoftwareComponents))
            .ForMember(dest => dest.DataComponents,
                opt => opt.MapFrom(src => src.DataComponents))
            .ForMember(dest => dest.BuildComponents,
                opt => opt.MapFrom(src => src.BuildComponents))
            .ForMember(dest => dest.ChassisId,
                opt => opt.MapFrom(src => src.ChassisId))
            .ForMember(dest => dest.Vin,
                opt => opt.MapFrom(src => src.VIN))
            .ForMember(dest => dest.Exceptions,
                opt => opt.MapFrom(src => src.Exceptions))
            .ForMember(dest => dest.NodeName,
                opt => opt.MapFrom(src => src.NodeName));

        // Chassis identification is copied by matching member names only.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ChassisIdentification, IChassisIdentification, ChassisIdentification>();

        // The VIN value is taken from the source's ToString result rather than from a property.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.VehicleIdentificationNumber, IVehicleIdentificationNumber, VehicleIdentificationNumber>()
            .ForMember(dest => dest.Value,
                opt => opt.MapFrom(src => src.ToString()));

        // Hardware components are polymorphic: Include sends legacy and Tea2Plus instances to
        // their own maps below, chosen by the runtime type of the source.
        _ = CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.IHardwareComponents, IHardwareComponents>()
            .Include<Torronix.ApciPlus.Tea2Plus.Entities.LegacyHardwareComponents, ILegacyHardwareComponents>()
            .Include<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusHardwareComponents, ITea2PlusHardwareComponents>();

        // Legacy hardware components are copied by matching member names.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.LegacyHardwareComponents, ILegacyHardwareComponents, LegacyHardwareComponents>();

        // The Components collection is mapped element by element through the HardwareComponent map
        // that follows.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusHardwareComponents, ITea2PlusHardwareComponents, Tea2PlusHardwareComponents>()
            .ForMember(dest => dest.Components,
                opt => opt.MapFrom(src => src.Components));

        // ModuleType here relies on the ModuleType to Tea2PlusModuleType converter below.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.HardwareComponent, IHardwareComponent, HardwareComponent>()
            .ForMember(dest => dest.ModuleType,
                opt => opt.MapFrom(src => src.ModuleType));

        // Converts by member name, not numeric value, ignoring case: a source member named Abc
        // maps to a destination member named ABC. A source value with no defined name, or a name
        // absent from Tea2PlusModuleType, makes Enum.Parse throw.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ModuleType, Tea2PlusModuleType>().ConvertUsing((src, dest, ctx) =>
            (Tea2PlusModuleType) Enum.Parse(typeof(Tea2PlusModuleType), Enum.GetName(typeof(Torronix.ApciPlus.Tea2Plus.Entities.ModuleType), src), true));
        // The Tea2 module type enum has no custom converter, unlike the Tea2Plus one above.
        _ = CreateMap<Torronix.ApciPlus.Tea2.Entities.ModuleType, Tea2ModuleType>();

        // Date is ignored, and Components is flattened by the Components to list map below.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2.Entities.EcuIdentification, ITea2EcuIdentification, Tea2EcuIdentification>()
            .ForMember(dest => dest.Date,
                opt => opt.Ignore())
            .ForMember(dest => dest.Components,
                opt => opt.MapFrom(src => src.Components))
            .ForMember(dest => dest.Exceptions,
                opt => opt.MapFrom(src => src.Exceptions));

        // Tea2 components become a flat read-only list through ConvertComponents, which also pulls
        // in sub-components.
        CreateMap<Torronix.ApciPlus.Tea2.Entities.Components, IReadOnlyList<IComponent>>().ConvertUsing(ConvertComponents);

        // Single Tea2 component; ModuleType goes through the Tea2 enum map above.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2.Entities.Component, IComponent, Component>()
            .ForMember(dest => dest.ModuleType,
                opt => opt.MapFrom(src => src.ModuleType));

        // Application components are rebuilt through ConvertApplicationComponents, which maps the
        // items and wraps them in a new domain collection.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ApplicationComponents, IApplicationComponents, ApplicationComponents>()
            .ConvertUsing(ConvertApplicationComponents);

        // Element map used by ConvertApplicationComponents for each application component.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ApplicationComponent, IApplicationComponent, ApplicationComponent>()
            .ForMember(dest => dest.ModuleType,
                opt => opt.MapFrom(src => src.ModuleType));

        // Build components are rebuilt through ConvertBuildComponents in the same way as
        // application components.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.BuildComponents, IBuildComponents, BuildComponents>()
            .ConvertUsing(ConvertBuildComponents);

        // Element map used by ConvertBuildComponents for each build component.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.BuildComponent, IBuildComponent, BuildComponent>()
            .ForMember(dest => dest.ModuleType,
                opt => opt.MapFrom(src => src.ModuleType));

        // The destination is the IParameterContext interface itself, with the three parameter
        // collections mapped explicitly.
        _ = CreateMap<Torronix.ApciPlus.Architecture.Entities.ParameterContext, IParameterContext>()
            .ForMember(dest => dest.RelatedParameters,
                opt => opt.MapFrom(src => src.RelatedParameters))
            .ForMember(dest => dest.RequestedParameters,
                opt => opt.MapFrom(src => src.RequestedParameters))
            .ForMember(dest => dest.Relations,
                opt => opt.MapFrom(src => src.Relations));

        // Capabilities are copied by matching member names.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Capabilities, ICapabilities, Capabilities>();

        // HardwarePartnumbers is listed explicitly; the remaining members are matched by name.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Assembly, IAssembly, Assembly>()
            .ForMember(dest => dest.HardwarePartnumbers,
                opt => opt.MapFrom(src => src.HardwarePartnumbers));

        // Also used for the MaximumResetTimes members of Tea2PlusNode and HardwareInformation.
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.MaximumResetTimes, IMaximumResetTimes, MaximumResetTimes>();
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.NodeNameCaptions, INodeNameCaptions, NodeNameCaptions>();
        _ = this.CreateMap<Torronix.ApciPlus.Tea2Plus.HardwareInformation, IHardwareInformation, HardwareInformation>()
            .ForMember(dest => dest.MaximumResetTimes,
                opt => opt.MapFrom(src => src.MaximumResetTimes));

        // Turns a DoIP result set into an immutable list via ConvertDoipEntity; the
        // results-to-response converter depends on this map.
        this.CreateMap<IDoipEntityResults, IReadOnlyList<IDoipEntity>, ImmutableList<IDoipEntity>>().ConvertUsing(ConvertDoipEntity);

        // The IP address is stored as its string form.
        _ = this.CreateMap<Torronix.ApciPlus.DoIP.Entities.IDoipEntity, IDoipEntity, DoipEntity>()
            .ForMember(dest => dest.Ip,
                opt => opt.MapFrom(src => src.Ip.ToString()));
    }

    /// <summary>
    /// Maps each DoIP entity in the result set one at a time through the IDoipEntity map,
    /// preserving source order.
    /// </summary>
    private ImmutableList<IDoipEntity> ConvertDoipEntity(IDoipEntityResults src, ImmutableList<IDoipEntity> dest, ResolutionContext ctx)
    {
        // With no entities, the destination passed in is returned as is and no list is built.
        if (src.IsNullOrEmpty())
        {
            return dest;
        }

        var innerDest = new List<IDoipEntity>();
        foreach (var e in src)
        {
            innerDest.Add(ctx.Mapper.Map<IDoipEntity>(e));
        }

        // The collected entities are copied into an immutable list so the response cannot be
        // altered afterwards.
        return ImmutableList.Create(innerDest.ToArray());
    }

    /// <summary>
    /// Progress-only converter: it takes no ResolutionContext because nothing nested is mapped, and
    /// a null source returns the destination passed in.
    /// </summary>
    private Tea2PlusDoipEntityResponse ConvertDoipEntityRequestProgressChangedArgsToDoipEntityResponse(
        DoipEntityRequestProgress src, Tea2PlusDoipEntityResponse dest)
    {
        if (src is null)
        {
            return dest;
        }

        // ProgressPercentage is an int and is cast to the uint Progress, so 0 to 100 pass through
        // unchanged.
        return new Tea2PlusDoipEntityResponse
        {
            Progress = (uint)src.ProgressPercentage
        };
    }

    /// <summary>
    /// Builds a Tea2Plus progress response; OfType drops every node that is not a Tea2PlusNode, so
    /// Nodes holding two Tea2PlusNode and one Tea2Node yields a list of two.
    /// </summary>
    private Tea2PlusNodeResponse ConvertNodeRequestProgressChangedArgsToTea2PlusNodeResponse(
        NodeRequestProgress src, Tea2PlusNodeResponse dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        return new Tea2PlusNodeResponse
        {
            Progress = (uint)src.ProgressPercentage,
            Nodes = ctx.Mapper.Map<IReadOnlyList<ITea2PlusNode>>(src.Nodes.OfType<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>())
        };
    }

    /// <summary>
    /// Tea2 counterpart of the converter above; only Tea2Node entries survive the OfType filter.
    /// </summary>
    private Tea2NodeResponse ConvertNodeRequestProgressChangedArgsToTea2NodeResponse(
        NodeRequestProgress src, Tea2NodeResponse dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        return new Tea2NodeResponse
        {
            Progress = (uint)src.ProgressPercentage,
            Nodes = ctx.Mapper.Map<IReadOnlyList<ITea2Node>>(src.Nodes.OfType<Torronix.ApciPlus.Tea2.Tea2Node>())
        };
    }

    /// <summary>
    /// A completed DoIP request reports Progress 100, and DoipEntities is filled through the
    /// IDoipEntityResults to list map.
    /// </summary>
    private Tea2PlusDoipEntityResponse ConvertDoipEntityResultsToDoipEntityResponse(IDoipEntityResults src, Tea2PlusDoipEntityResponse dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        return new Tea2PlusDoipEntityResponse
        {
            Progress = 100,
            DoipEntities = ctx.Mapper.Map<IReadOnlyList<IDoipEntity>>(src)
        };
    }

    /// <summary>
    /// Completed Tea2Plus node request: Progress is fixed at 100 and the results are filtered to
    /// Tea2PlusNode before mapping.
    /// </summary>
    private Tea2PlusNodeResponse ConvertNodeResultsToTea2PlusNodeResponse(
        INodeResults src, Tea2PlusNodeResponse dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        return new Tea2PlusNodeResponse
        {
            Progress = 100,
            Nodes = ctx.Mapper.Map<IReadOnlyList<ITea2PlusNode>>(src.OfType<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode>())
        };
    }

    /// <summary>
    /// Completed Tea2 node request: Progress is fixed at 100 and only Tea2Node entries are mapped.
    /// </summary>
    private Tea2NodeResponse ConvertNodeResultsToTea2NodeResponse(
        INodeResults src, Tea2NodeResponse dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        return new Tea2NodeResponse
        {
            Progress = 100,
            Nodes = ctx.Mapper.Map<IReadOnlyList<ITea2Node>>(src.OfType<Torronix.ApciPlus.Tea2.Tea2Node>())
        };
    }

    private INode ConstructNode(Torronix.ApciPlus.Architecture.Entities.INode src, ResolutionContext ctx)
    {
        if (src is null)
        {
            return null;
        }

        return src switch
        {
            Torronix.ApciPlus.Tea2.Tea2Node tea2Node => ctx.Mapper.Map<ITea2Node>(tea2Node),
            Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode tea2PlusNode => ctx.Mapper.Map<ITea2PlusNode>(tea2PlusNode),
            _ => throw new ArgumentException($"Node not supported: {src}")
        };
    }

    /// <summary>
    /// A null source returns the destination passed in; otherwise the runtime type selects the Tea2
    /// or Tea2Plus node map.
    /// </summary>
    private INode ConvertNode(Torronix.ApciPlus.Architecture.Entities.INode src, INode dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        // Any other node type throws ArgumentException whose message includes the source's string
        // form.
        dest = src switch
        {
            Torronix.ApciPlus.Tea2.Tea2Node tea2Node => ctx.Mapper.Map<ITea2Node>(tea2Node),
            Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode tea2PlusNode => ctx.Mapper.Map<ITea2PlusNode>(tea2PlusNode),
            _ => throw new ArgumentException($"Node not supported: {src}")
        };

        return dest;
    }

    /// <summary>
    /// Same dispatch as ConvertNode, applied to node ids: null returns the passed destination,
    /// unknown types throw ArgumentException.
    /// </summary>
    private INodeId ConvertNodeId(Torronix.ApciPlus.Architecture.Entities.INodeId src, INodeId dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        dest = src switch
        {
            Torronix.ApciPlus.Tea2.Tea2NodeId tea2NodeId => ctx.Mapper.Map<ITea2NodeId>(tea2NodeId),
            Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNodeId tea2PlusNodeId => ctx.Mapper.Map<ITea2PlusNodeId>(tea2PlusNodeId),
            _ => throw new ArgumentException($"NodeId not supported: {src}")
        };

        return dest;
    }

    /// <summary>
    /// Flattens Tea2 components into one list in which a component's sub-components follow right
    /// after it, so [A, C with subs S1 and S2, B] becomes [A, C, S1, S2, B].
    /// </summary>
    private IReadOnlyList<IComponent> ConvertComponents(Torronix.ApciPlus.Tea2.Entities.Components src, IReadOnlyList<IComponent> dest, ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        // An empty source also returns the passed destination rather than a new empty list.
        if (src.IsNullOrEmpty())
        {
            return dest;
        }

        // Each component is mapped through the IComponent map before its sub-components are
        // checked, which keeps parent-before-child order.
        var components = new List<IComponent>();
        foreach (var component in src)
        {
            var dstComponent = ctx.Mapper.Map<IComponent>(component);
            components.Add(dstComponent);

            // Only CswComponent entries carry sub-components; they are appended only when SubCSWs
            // has entries.
            if (component is Torronix.ApciPlus.Tea2.Entities.CswComponent cdst && !cdst.SubCSWs.IsNullOrEmpty())
            {
                List<IComponent> subComps = ctx.Mapper.Map<List<IComponent>>(cdst.SubCSWs);
                components.AddRange(subComps);
            }
        }

        return components;
    }

    /// <summary>
    /// Maps the source as a sequence of ApplicationComponent into a list and wraps it in a new
    /// domain collection; the incoming destination is not used.
    /// </summary>
    private ApplicationComponents ConvertApplicationComponents(Torronix.ApciPlus.Tea2Plus.Entities.ApplicationComponents src, ApplicationComponents dest, ResolutionContext ctx)
    {
        return new ApplicationComponents(ctx.Mapper.Map<IEnumerable<Torronix.ApciPlus.Tea2Plus.Entities.ApplicationComponent>, IList<IApplicationComponent>>(src));
    }

    /// <summary>
    /// Same approach as ConvertApplicationComponents, applied to build components.
    /// </summary>
    private BuildComponents ConvertBuildComponents(Torronix.ApciPlus.Tea2Plus.Entities.BuildComponents src, BuildComponents dest, ResolutionContext ctx)
    {
        return new BuildComponents(ctx.Mapper.Map<IEnumerable<Torronix.ApciPlus.Tea2Plus.Entities.BuildComponent>, IList<IBuildComponent>>(src));
    }
}

/*
 * Registers AutoMapper maps that turn a SOVD node-request response into a list of node results,
 * each holding an ISO 15765 node value object. The list converter builds one result per node by
 * merging the response and that node into a single node object. The response map fills only the
 * product identifier (VIN, make, chassis identifier). The node map fills identity, address, and
 * the software and hardware components, and keeps any product identifier already on the
 * destination. Components become Software or Hardware value objects and are sorted into slots by
 * module type.
 */
using AutoMapper;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using Sovd.Types;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal class SovdToValueObjectProfile : Profile
{
    public SovdToValueObjectProfile()
    {
        // A custom converter is needed because one response fans out into one result per node.
        this.CreateMap<GetNodeRequestResponse, IReadOnlyList<IListNodesResult>, IReadOnlyList<ListNodesResult>>()
            .ConvertUsing(ConvertToListNodesResults);
        // Only ProductIdentifier comes from the response, through the
        // response-to-ProductIdentifier map below. The per-node map supplies the other members,
        // and ignoring them here stops AutoMapper's configuration validation from reporting them
        // as unmapped.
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
        // A blank Id falls back to a PhysicalAddressNodeId built from the physical address. For
        // example, an empty Id with address 2016 gives PhysicalAddressNodeId 2016; otherwise Id is
        // cast to NodeName. Single-slot components use SingleOrDefault, so a missing module type
        // maps from no match and two components of one type throw. List slots collect every match.
        // ProductIdentifier is copied back from the destination, so the value set by the response
        // map survives.
        this.CreateMap<NodeRequestNode, IIso15765SovdNode, Iso15765SovdNode>()
           .ForMember(dest => dest.Id, opt => opt.MapFrom<IIso15765NodeId>((src, dest) =>
               string.IsNullOrWhiteSpace(src.Id) ? new PhysicalAddressNodeId { PhysicalAddress = Convert.ToUInt16(src.Physical_address) } : (NodeName)src.Id))
           .ForMember(dest => dest.NodeName, opt => opt.MapFrom(src => (NodeName)src.Id))
            .ForMember(dest => dest.PhysicalAddress, opt => opt.MapFrom(src => Convert.ToUInt16(src.Physical_address)))
            .ForMember(dest => dest.PrimaryBootloader,
                  opt => opt.MapFrom<ISoftware>((src, dest, _, ctx) => ctx.Mapper.Map<ISoftware>(src.Software_components
                      .ToEmptyIfNull().SingleOrDefault(x => x.Module_type == ModuleType.Pbl))))
            .ForMember(dest => dest.SecondaryBootloader,
                opt => opt.MapFrom<ISoftware>((src, dest, _, ctx) => ctx.Mapper.Map<ISoftware>(src.Software_components
                   .ToEmptyIfNull().SingleOrDefault(x => x.Module_type == ModuleType.Sbl))))
            .ForMember(dest => dest.DataPatchList,
                opt => opt.MapFrom<List<ISoftware>>((src, dest, _, ctx) => src.Software_components.ToEmptyIfNull().Where(x => x.Module_type == ModuleType.Data_patch)
                      .Select(ctx.Mapper.Map<ISoftware>).ToList()))
            .ForMember(dest => dest.MainSoftware,
                opt => opt.MapFrom<ISoftware>((src, dest, _, ctx) => ctx.Mapper.Map<ISoftware>(src.Software_components
                    .ToEmptyIfNull().SingleOrDefault(x => x.Module_type == ModuleType.Msw))))
            .ForMember(dest => dest.MainHardware,
                opt => opt.MapFrom<IHardware>((src, dest, _, ctx) => ctx.Mapper.Map<IHardware>(src.Hardware_components
                    .ToEmptyIfNull().SingleOrDefault(x => x.Module_type == ModuleType.Main_hw))))
            .ForMember(dest => dest.DataList,
                opt => opt.MapFrom<List<ISoftware>>((src, dest, _, ctx) => src.Software_components.ToEmptyIfNull().Where(x => x.Module_type == ModuleType.Data)
                    .Select(ctx.Mapper.Map<ISoftware>).ToList()))
            .ForMember(dest => dest.SubHardwareList,
                opt => opt.MapFrom<List<IHardware>>((src, dest, _, ctx) => src.Hardware_components.ToEmptyIfNull().Where(x => x.Module_type == ModuleType.Sub_hw)
                    .Select(ctx.Mapper.Map<IHardware>).ToList()))
            .ForMember(dest => dest.ComplementarySoftwareList,
                opt => opt.MapFrom<List<ISoftware>>((src, dest, _, ctx) => src.Software_components.ToEmptyIfNull().Where(x => x.Module_type == ModuleType.Csw)
                    .Select(ctx.Mapper.Map<ISoftware>).ToList()))
            .ForMember(dest => dest.ProductIdentifier, opt => opt.MapFrom((src, dest) => dest?.ProductIdentifier))
            .ForMember(dest => dest.MaximumResetTimes, opt => opt.Ignore())
            .ForMember(dest => dest.ConnectionInformation, opt => opt.Ignore())
            .ForMember(dest => dest.IsDoipSupported, opt => opt.Ignore())
            .ForMember(dest => dest.IsDoipPresent, opt => opt.Ignore());
        // Part_number needs an explicit map because its name differs from PartNumber. Members with
        // matching names rely on AutoMapper's convention.
        this.CreateMap<NodeRequestComponent, ISoftware, Software>()
            .ForMember(dest => dest.PartNumber,
                opt => opt.MapFrom(src => src.Part_number));
        // Hardware also takes the serial number, which the software map does not map.
        this.CreateMap<NodeRequestComponent, IHardware, Hardware>()
            .ForMember(dest => dest.PartNumber,
                opt => opt.MapFrom(src => src.Part_number))
            .ForMember(dest => dest.SerialNumber,
                opt => opt.MapFrom(src => src.Serial_number));
        // Brand becomes Make. Chassis_id goes through MapChassisIdentifier, so an invalid value
        // leaves the identifier null instead of failing the whole mapping.
        this.CreateMap<GetNodeRequestResponse, IProductIdentifier, ProductIdentifier>()
            .ForMember(dest => dest.Vin,
                opt => opt.MapFrom(src => src.Vin))
            .ForMember(dest => dest.Make,
                opt => opt.MapFrom(src => src.Brand))
            .ForMember(dest => dest.ChassisIdentifier,
                opt => opt.MapFrom(src => MapChassisIdentifier(src.Chassis_id)));
    }

    /// <summary>
    /// Returns null only when the ChassisIdentifier constructor throws ArgumentException; any other
    /// exception still propagates to the caller.
    /// </summary>
    private static ChassisIdentifier? MapChassisIdentifier(string chassisId)
    {
        try
        {
            return new ChassisIdentifier(chassisId);
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    /// <summary>
    /// A null response or a missing or empty node list returns dest untouched, so the result then
    /// depends on what the caller passed in. Otherwise each node yields one ListNodesResult whose
    /// node merges the shared response with that node. For example, three nodes give three results
    /// that carry the same VIN and make.
    /// </summary>
    private static IReadOnlyList<ListNodesResult> ConvertToListNodesResults(GetNodeRequestResponse src, IReadOnlyList<ListNodesResult> dest, ResolutionContext ctx)
    {
        if (src is null || src.Nodes.IsNullOrEmpty())
        {
            return dest;
        }
        return src.Nodes!.Select(node => new ListNodesResult() { Node = ctx.Mapper.MergeInto<IIso15765SovdNode>(src, node) }).ToList();
    }
}

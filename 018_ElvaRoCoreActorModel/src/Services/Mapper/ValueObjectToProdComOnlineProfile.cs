/*
 * Defines an AutoMapper profile that turns Core node value objects, node names, hardware and
 * chassis identifiers into ProdComOnline types. A list of nodes becomes a node information
 * request. Each node in it passes through ConvertNode, which picks a typed map from the node's
 * runtime interface. Those typed maps in turn rely on the name, hardware, MID, source address and
 * chassis maps for their members. The three private converters are reached only through the
 * ConvertUsing registrations in the constructor.
 */
namespace ElvaRo.Core.ActorModel.Services.Mapper;

using System;
using System.Collections.Generic;
using System.Linq;
using global::ElvaRo.Core.ValueObjects.NodeAggregate;
using ProdComOnline.Types.Domain.Product;
using ProdComOnline.Types.Features.NodeInformation;
using global::AutoMapper;
using AutoMapperProfile = global::AutoMapper.Profile;
using OnlineNode = ProdComOnline.Types.Domain.Node;

/// <summary>
/// mapping profile to map any type from Core to ProdComOnline
/// </summary>
internal class ValueObjectToProdComOnlineProfile
    : AutoMapperProfile
{
    public ValueObjectToProdComOnlineProfile()
    {
        #region Iso15765CanNode

        // The target here is an interface, so an explicit converter is needed; ConvertNode picks
        // the concrete map to use.
        this.CreateMap<INode, OnlineNode.INode>()
            .ConvertUsing(this.ConvertNode);

        // CAN nodes map onto the ISO 14229 node. NodeId takes the node name, which goes through
        // the INodeName-to-INodeId converter registered below.
        this
            .CreateMap<IIso15765CanNode, OnlineNode.IIso14229Node, OnlineNode.Iso14229Node>()
            .ForMember(
                dest => dest.NodeId,
                opt => opt.MapFrom(src => src.NodeName))
            .ForMember(
                dest => dest.MainHardware,
                opt => opt.MapFrom(src => src.MainHardware))
            .ForMember(
                dest => dest.MainSoftware,
                opt => opt.MapFrom(src => src.MainSoftware))
            .ForMember(
                dest => dest.PrimaryBootloader,
                opt => opt.MapFrom(src => src.PrimaryBootloader));

        #endregion

        #region Iso15765SovdNode

        // SOVD nodes fill the same ISO 14229 target with the same four members, so on the online
        // side the two source kinds look the same.
        this
            .CreateMap<IIso15765SovdNode, OnlineNode.IIso14229Node, OnlineNode.Iso14229Node>()
            .ForMember(
                dest => dest.NodeId,
                opt => opt.MapFrom(src => src.NodeName))
            .ForMember(
                dest => dest.MainHardware,
                opt => opt.MapFrom(src => src.MainHardware))
            .ForMember(
                dest => dest.MainSoftware,
                opt => opt.MapFrom(src => src.MainSoftware))
            .ForMember(
                dest => dest.PrimaryBootloader,
                opt => opt.MapFrom(src => src.PrimaryBootloader));

        #endregion

        #region NodeName

        // NodeId targets are interfaces, so ConvertNodeId sends the name through the INodeName map
        // below and returns the result as the id.
        this.CreateMap<INodeName, OnlineNode.INodeId>()
            .ConvertUsing(this.ConvertNodeId);

        // No member is configured, so AutoMapper matches members by name.
        this.CreateMap<INodeName, OnlineNode.INodeName, OnlineNode.NodeName>();

        #endregion

        #region J1587

        // Dst1 takes only the first DataList entry, or the default value when the list is empty;
        // any later entries are dropped.
        this
            .CreateMap<IJ1587Node, OnlineNode.IJ1587Node, OnlineNode.J1587Node>()
            .ForMember(
                dest => dest.NodeId,
                opt => opt.MapFrom(src => src.Id))
            .ForMember(
                dest => dest.MainHardware,
                opt => opt.MapFrom(src => src.MainHardware))
            .ForMember(
                dest => dest.MainSoftware,
                opt => opt.MapFrom(src => src.MainSoftware))
            .ForMember(
                dest => dest.Dst1,
                opt => opt.MapFrom(src => src.DataList.FirstOrDefault()));

        // The MID's Value becomes Number on the online MID.
        this
            .CreateMap<IMid, OnlineNode.IMid, OnlineNode.Mid>()
            .ForMember(
                dest => dest.Number,
                opt => opt.MapFrom(src => src.Value));

        #endregion

        #region J1939

        // Unlike the ISO nodes, no bootloader member is configured for J1939 nodes.
        this
            .CreateMap<IJ1939Node, OnlineNode.IJ1939Node, OnlineNode.J1939Node>()
            .ForMember(
                dest => dest.NodeId,
                opt => opt.MapFrom(src => src.Id))
            .ForMember(
                dest => dest.MainHardware,
                opt => opt.MapFrom(src => src.MainHardware))
            .ForMember(
                dest => dest.MainSoftware,
                opt => opt.MapFrom(src => src.MainSoftware));

        // The J1939 id becomes a source address whose Number is the id's SourceAddress.
        this
            .CreateMap<IJ1939NodeId, OnlineNode.ISourceAddress, OnlineNode.SourceAddress>()
            .ForMember(
                dest => dest.Number,
                opt => opt.MapFrom(src => src.SourceAddress));

        #endregion

        #region IReadOnlyList<INode>

        // Nodes takes the whole list, and each element is mapped through the INode converter.
        // ProductId and Filter are ignored and stay unset by this map.
        this
            .CreateMap<IReadOnlyList<INode>, INodeInformationRequest, NodeInformationRequest>()
            .ForMember(
                dest => dest.Nodes,
                opt => opt.MapFrom(src => src))
            .ForMember(
                dest => dest.ProductId,
                opt => opt.Ignore())
            .ForMember(
                dest => dest.Filter,
                opt => opt.Ignore());
        #endregion
        #region IHardware

        // Hardware collapses to its part number text through ConvertHardwareToString.
        this.CreateMap<IHardware, string>()
            .ConvertUsing(this.ConvertHardwareToString);

        #endregion
        #region IChassisIdentifier

        // ChassisId is mapped from the whole identifier using the IChassisIdentifier-to-ChassisId
        // map below.
        this.CreateMap<IChassisIdentifier, IProductId, ProductId>()
            .ForMember(
                dest => dest.ChassisId,
                opt => opt.MapFrom(src => src));

        this.CreateMap<IChassisIdentifier, IChassisId, ChassisId>();
        #endregion
    }

    /// <summary>
    /// A null name returns the passed-in destination unchanged instead of building an id.
    /// </summary>
    private OnlineNode.INodeId ConvertNodeId(INodeName? src, OnlineNode.INodeId dest, global::AutoMapper.ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        return ctx.Mapper.Map<OnlineNode.INodeName>(src);
    }

    /// <summary>
    /// Returns the part number when it has text. A null hardware, or a part number that is empty or
    /// whitespace, returns the passed-in destination instead: PartNumber "  " yields dest, while
    /// "X1" yields "X1".
    /// </summary>
    private string ConvertHardwareToString(IHardware? src, string dest, global::AutoMapper.ResolutionContext ctx)
    {
        if (src is null
            || string.IsNullOrWhiteSpace(src.PartNumber))
        {
            return dest;
        }

        return src.PartNumber;
    }

    /// <summary>
    /// Arms are checked in order, so a node that implements both the CAN and the SOVD interface
    /// takes the CAN map. Any other node type throws ArgumentOutOfRangeException, and the message
    /// names that type in full.
    /// </summary>
    private OnlineNode.INode ConvertNode(INode? src, OnlineNode.INode dest, global::AutoMapper.ResolutionContext ctx)
    {
        if (src is null)
        {
            return dest;
        }

        return src switch
        {
            IIso15765CanNode iso15765Node => ctx.Mapper.Map<OnlineNode.IIso14229Node>(iso15765Node),
            IIso15765SovdNode iso15765Node => ctx.Mapper.Map<OnlineNode.IIso14229Node>(iso15765Node),
            IJ1587Node j1587Node => ctx.Mapper.Map<OnlineNode.IJ1587Node>(j1587Node),
            IJ1939Node j1939Node => ctx.Mapper.Map<OnlineNode.IJ1939Node>(j1939Node),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src.GetType().FullName} can NOT be converted")
        };
    }
}

/*
 * Translates chassis identification and node names from the wrapper domain into ProdComOnline ids
 * through AutoMapper maps. The chassis id string is split into series and number. The product id
 * reuses that split, and node name fields map to family, type and position.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ProdComOnline.Types.Domain.Node;
using ProdComOnline.Types.Domain.Product;
using INodeName = ElvaRo.ApciPlusWrapper.Domain.INodeName;
using INodeId = ProdComOnline.Types.Domain.Node.INodeId;
using NodeName = ProdComOnline.Types.Domain.Node.NodeName;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal class ApciPlusWrapperToProdComOnlineProfile : Profile
{
    public ApciPlusWrapperToProdComOnlineProfile()
    {
        this.CreateMap<IChassisIdentification, IChassisId, ChassisId>()
            .ConvertUsing(ConvertChassisId);

        // ChassisId is mapped from the whole source object, so it goes through the chassis
        // conversion above.
        this.CreateMap<IChassisIdentification, IProductId, ProductId>()
            .ForMember(dest => dest.ChassisId, opt => opt.MapFrom(src => src));

        this.CreateMap<INodeName, INodeId, NodeName>()
            .ForMember(dest => dest.Family, opt => opt.MapFrom(src => src.NodeFamily))
            .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.NodeType))
            .ForMember(dest => dest.Position, opt => opt.MapFrom(src => src.NodePosition));
    }

    private ChassisId ConvertChassisId(IChassisIdentification? src, ChassisId? dest)
    {
        // A null source or a blank id returns the existing destination instead of building a new
        // id.
        if (string.IsNullOrWhiteSpace(src?.ChassisId))
        {
            return dest;
        }

        // The first five characters become the series and the rest the number: "ABCDE12345" gives
        // "ABCDE" and "12345".
        var series = src.ChassisId.Substring(0, 5);
        var number = src.ChassisId.Substring(5);

        return new ChassisId
        {
            Series = series,
            Number = number
        };
    }
}

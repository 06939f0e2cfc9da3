/*
 * Registers an AutoMapper map from IRoutineMetadata to RoutineMetadata that fills
 * OutputDataDefinition from the asynchronous definition when one is set.
 */
using ElvaRo.ApciPlus.Domain.DataDefinitions;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;
using AutoMapper;
using ProdComOnline.Types.Domain.Routine;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ProdComOnlineToApciPlusWrapperProfile : Profile
{
    public ProdComOnlineToApciPlusWrapperProfile()
    {
#pragma warning disable CS0618 // Type or member is obsolete
        // Obsolete-member warnings are silenced around this map; when AsyncOutputDataDefinition is
        // null, the plain OutputDataDefinition is copied instead.
        CreateMap<IRoutineMetadata, RoutineMetadata>()
            .ForMember(d => d.OutputDataDefinition, opt =>
                opt.MapFrom(src => src.AsyncOutputDataDefinition != null ? 
                    src.AsyncOutputDataDefinition : 
                    src.OutputDataDefinition
                    )
            );
#pragma warning restore CS0618 // Type or member is obsolete
    }
}

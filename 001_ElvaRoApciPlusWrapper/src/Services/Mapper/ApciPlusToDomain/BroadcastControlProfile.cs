/*
 * Turns the library's broadcast control progress reports and final results into the wrapper's Tea2
 * broadcast control response, so running and finished states share one response shape.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;
using Torronix.ApciPlus.Architecture.Commands.BroadcastControl;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

public class BroadcastControlProfile : Profile
{
    public BroadcastControlProfile()
    {
        /*
         * Broadcast Control
         */
        this.CreateMap<BroadcastControlProgress, ITea2BroadcastControlResponse, Tea2BroadcastControlResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.BroadcastControlResults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        
        // A results object means the broadcast finished, so progress is fixed at 100 instead of
        // read from the source.
        this.CreateMap<IBroadcastControlResults, ITea2BroadcastControlResponse, Tea2BroadcastControlResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.BroadcastControlResults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
    }
}

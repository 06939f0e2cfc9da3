/*
 * Converts VCE log progress reports and final results from the ApciPlus library into the domain's
 * TEA2 VCE log response, so that callers see one response type from start to end. Both maps fill
 * only the progress and cancellation state.
 */
namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain
{
    using AutoMapper;
    using Commands.VceLog.Tea2;
    using Domain;
    using Exceptions;
    using Torronix.ApciPlus.Architecture.Commands.VceLogRequest;
    using Torronix.ApciPlus.Architecture.Results;

    public class VceProfile : Profile
    {
        public VceProfile()
        {
            // Progress is copied from ProgressPercentage, and Cancelled is always false because a
            // progress report never signals a cancellation.
            this.CreateMap<VceLogRequestProgress, ITea2VceLogResponse, Tea2VceLogResponse>()
                .ForMember(dest => dest.Progress, opt =>
                    opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(dest => dest.Cancelled, opt =>
                    opt.MapFrom(_ => false))
                .ForMember(dest => dest.VceLogMids, opt =>
                    opt.Ignore())
                .ForMember(dest => dest.TotalNumberOfLogX, opt =>
                    opt.Ignore())
                .ForMember(dest => dest.VceLogData, opt =>
                    opt.Ignore())
                .ForMember(dest => dest.Error, opt =>
                    opt.Ignore());

            // A finished result always reports 100 percent progress, whatever the source holds.
            this.CreateMap<IVceLogResults, ITea2VceLogResponse, Tea2VceLogResponse>()
                .ForMember(dest => dest.Progress, opt =>
                    opt.MapFrom(_ => 100))
                .ForMember(dest => dest.Cancelled, opt =>
                    opt.MapFrom(_ => false))
                .ForMember(dest => dest.VceLogMids, opt =>
                    opt.Ignore())
                .ForMember(dest => dest.TotalNumberOfLogX, opt =>
                    opt.Ignore())
                .ForMember(dest => dest.VceLogData, opt =>
                    opt.Ignore())
                .ForMember(dest => dest.Error, opt =>
                    opt.Ignore());
        }
    }
}

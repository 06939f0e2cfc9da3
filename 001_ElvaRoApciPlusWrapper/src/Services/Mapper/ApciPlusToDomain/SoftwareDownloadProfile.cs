/*
 * Turns progress events and final results from the Torronix APCI+ library's TEA2, TEA2+ and
 * traffic-request operations into the wrapper's domain types through AutoMapper maps. Each
 * operation has a pair of response maps. The progress event maps Progress from the library's
 * percentage and leaves the results member unset. The results object maps Progress to 100 and
 * passes itself on as the results member. Those results members are resolved by the nested maps
 * further down. Cancelled is always set to false and Error is always ignored, so neither is filled
 * from library data here.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.SoftwareDownload.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using TrafficRequest = Torronix.ApciPlus.Architecture.Commands.TrafficRequest;
using ProcessApp = Torronix.ApciPlus.Architecture.Commands;
using Entities = Torronix.ApciPlus.Architecture.Entities;
using Results = Torronix.ApciPlus.Architecture.Results;
using Tea2 = Torronix.ApciPlus.Tea2;
using Tea2Plus = Torronix.ApciPlus.Tea2Plus;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain
{
    public partial class SoftwareDownloadProfile : Profile
    {

        /// <summary>
        /// Registers every map when AutoMapper loads the profile; nested maps below are looked up
        /// by source and destination type during mapping, so their order here does not matter.
        /// </summary>
        public SoftwareDownloadProfile()
        {
            // In-flight TEA2 event: results and unpatched parameters stay unset until the results
            // map below produces the final response.
            CreateMap<Tea2.SoftwareDownloadProgress, ITea2SoftwareDownloadResponse, Tea2SoftwareDownloadResponse>()
                .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.SoftwareDownloadResults, opt => opt.Ignore())
                .ForMember(dest => dest.Error, opt => opt.Ignore())
                .ForMember(dest => dest.UnpatchedParameters, opt => opt.Ignore())
                .ForMember(dest => dest.ProgressItem, opt => opt.MapFrom(src => src.ProgressItem));

            // Final TEA2 response: Progress is forced to 100 regardless of any library value, and
            // the results object itself becomes SoftwareDownloadResults through the ConvertUsing
            // map for Tea2.ISoftwareDownloadResults.
            CreateMap<Tea2.ISoftwareDownloadResults, ITea2SoftwareDownloadResponse, Tea2SoftwareDownloadResponse>()
                .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
                .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.SoftwareDownloadResults, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.Error, opt => opt.Ignore())
                .ForMember(dest => dest.UnpatchedParameters, opt => opt.Ignore())
                .ForMember(dest => dest.ProgressItem, opt => opt.Ignore());

            // TEA2+ progress carries per-node progress, mapped element by element through the
            // ISoftwareDownloadNodeProgress map.
            CreateMap<ProcessApp.SoftwareDownload.SoftwareDownloadProgress, ITea2PlusSoftwareDownloadResponse, Tea2PlusSoftwareDownloadResponse>()
                .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.NodeProgress, opt => opt.MapFrom(src => src.NodeProgress))
                .ForMember(dest => dest.SoftwareDownloadResults, opt => opt.Ignore())
                .ForMember(dest => dest.Error, opt => opt.Ignore());

            // Final TEA2+ response; SoftwareDownloadResults is produced from the same source by
            // the Results.ISoftwareDownloadResults map further down, and NodeProgress is left
            // unset.
            CreateMap<Results.ISoftwareDownloadResults, ITea2PlusSoftwareDownloadResponse, Tea2PlusSoftwareDownloadResponse>()
                .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
                .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.SoftwareDownloadResults, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.Error, opt => opt.Ignore())
                .ForMember(dest => dest.NodeProgress, opt => opt.Ignore());

            // No members are configured, so AutoMapper's default enum conversion applies.
            CreateMap<Tea2.StepType, Tea2StepType>();

            CreateMap<Tea2.ISoftwareDownloadProgress, ITea2SoftwareDownloadProgress, Tea2SoftwareDownloadProgress>()
                .ForMember(dest => dest.StepType, opt => opt.MapFrom(src => src.StepType));

            // Replaces member-by-member mapping with the method at the end of the class, so
            // configuration on other maps has no effect on this result.
            CreateMap<Tea2.ISoftwareDownloadResults, ITea2SoftwareDownloadResults, Tea2SoftwareDownloadResults>().ConvertUsing(ConvertTea2SoftwareDownloadResult);

            // The library's Errors collection becomes the domain Exceptions member; the
            // post-programming map does the same.
            CreateMap<Tea2Plus.PreProgrammingResult, ITea2PlusProgrammingResult, Tea2PlusProgrammingResult>()
                .ForMember(dest => dest.Exceptions, opt => opt.MapFrom(src => src.Errors));

            CreateMap<Tea2Plus.PostProgrammingResult, ITea2PlusProgrammingResult, Tea2PlusProgrammingResult>()
                .ForMember(dest => dest.Exceptions, opt => opt.MapFrom(src => src.Errors));

            // Error, Aborted and NodeId are given explicit targets because the domain member names
            // differ or are stated for clarity.
            CreateMap<ProcessApp.SoftwareDownload.ISoftwareDownloadNodeResult, ITea2PlusSoftwareDownloadNodeResult, Tea2PlusSoftwareDownloadNodeResult>()
                .ForMember(dest => dest.Exception, opt => opt.MapFrom(src => src.Error))
                .ForMember(dest => dest.IsAborted, opt => opt.MapFrom(src => src.Aborted))
                .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeId));

            // The source object is handed whole to SoftwareDownloadNodeResults, and
            // CreateStatisticsReport is called once each time this map runs, so the report
            // reflects the source at mapping time.
            CreateMap<Results.ISoftwareDownloadResults, ITea2PlusSoftwareDownloadResult, Tea2PlusSoftwareDownloadResult>()
                .ForMember(dest => dest.SoftwareDownloadNodeResults, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.StatisticsReport, opt => opt.MapFrom(src => src.CreateStatisticsReport()))
                .ForMember(dest => dest.BootloaderResults, opt => opt.MapFrom(src => src.BootloaderResults))
                .ForMember(dest => dest.PreProgrammingResult, opt => opt.MapFrom(src => src.PreProgrammingResult))
                .ForMember(dest => dest.PostProgrammingResult, opt => opt.MapFrom(src => src.PostProgrammingResult));

            // Same shape as the TEA2+ result map but without bootloader results.
            CreateMap<Results.IProgrammingResults, IProgrammingResults, ProgrammingResults>()
                .ForMember(dest => dest.SoftwareDownloadNodeResults, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.StatisticsReport, opt => opt.MapFrom(src => src.CreateStatisticsReport()))
                .ForMember(dest => dest.PreProgrammingResult, opt => opt.MapFrom(src => src.PreProgrammingResult))
                .ForMember(dest => dest.PostProgrammingResult, opt => opt.MapFrom(src => src.PostProgrammingResult));

            CreateMap<ProcessApp.SoftwareDownload.SoftwareDownloadDetails, ITea2PlusSoftwareDownloadDetails, Tea2PlusSoftwareDownloadDetails>()
                .ForMember(dest => dest.Step, opt => opt.MapFrom(src => src.Step));

            // Relies entirely on matching member names between the two task types.
            CreateMap<ProcessApp.SoftwareDownload.ProgrammingTask, Tea2PlusProgrammingTask>();

            CreateMap<ProcessApp.SoftwareDownload.ISoftwareDownloadNodeProgress, ITea2PlusSoftwareDownloadNodeProgress, Tea2PlusSoftwareDownloadNodeProgress>()
                .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error))
                .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeId))
                .ForMember(dest => dest.Details, opt => opt.MapFrom(src => src.Details));

            // Traffic progress leaves MID counts and bus-quiet state unset; only the final results
            // below supply them.
            CreateMap<ProcessApp.TrafficRequest.TrafficRequestProgress, ITea2TrafficRequestResponse, Tea2TrafficRequestResponse>()
                .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.MidsWithMessageCount, opt => opt.Ignore())
                .ForMember(dest => dest.BusQuiet, opt => opt.Ignore())
                .ForMember(dest => dest.Error, opt => opt.Ignore());

            // Final traffic response with Progress fixed at 100 and the MID counts and bus-quiet
            // flag copied from the results.
            CreateMap<Results.ITrafficRequestResults, ITea2TrafficRequestResponse, Tea2TrafficRequestResponse>()
                .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
                .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.MidsWithMessageCount, opt => opt.MapFrom(src => src.MidsWithMessageCount))
                .ForMember(dest => dest.BusQuiet, opt => opt.MapFrom(src => src.BusQuiet))
                .ForMember(dest => dest.Error, opt => opt.Ignore());
        }

        /// <summary>
        /// Converter invoked by AutoMapper for the Tea2.ISoftwareDownloadResults map; its three
        /// parameters follow the ConvertUsing converter signature.
        /// </summary>
        private Tea2SoftwareDownloadResults ConvertTea2SoftwareDownloadResult(Tea2.ISoftwareDownloadResults src, Tea2SoftwareDownloadResults dest, ResolutionContext ctx)
        {
            return new Tea2SoftwareDownloadResults();
        }
    }
}

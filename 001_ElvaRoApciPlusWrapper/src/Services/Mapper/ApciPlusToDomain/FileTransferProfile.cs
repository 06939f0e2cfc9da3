/*
 * Configures AutoMapper to turn the library's file-transfer progress reports and completed results
 * into the wrapper's Tea2Plus response, so callers get one response type whether a transfer is
 * running or done.
 */
namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

using AutoMapper;
using Exceptions;
using Commands.FileTransfer.Tea2Plus;
using Domain;

internal partial class FileTransferProfile : Profile
{
    public FileTransferProfile()
    {
        // In-progress updates pass the library's percentage through and are never flagged as
        // cancelled; Error and Results stay unset.
        CreateMap<Torronix.ApciPlus.Architecture.Commands.FileTransfer.FileTransferProgress, ITea2PlusFileTransferResponse, Tea2PlusFileTransferResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Results, opt => opt.Ignore());

        // A completed transfer reports 100 percent and maps the whole result object into Results.
        CreateMap<Torronix.ApciPlus.Architecture.Results.IFileTransferResults, ITea2PlusFileTransferResponse, Tea2PlusFileTransferResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Results, opt => opt.MapFrom(src => src));

        // Each per-entity result keeps its entity and error, with the entity converted by the map
        // below.
        CreateMap<Torronix.ApciPlus.Architecture.Results.IFileTransferEntityResult, IFileTransferEntityResult, FileTransferEntityResult>()
             .ForMember(dest => dest.FileTransferEntity, opt => opt.MapFrom(src => src.FileTransferEntity))
             .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));

        // With no member rules given, members are matched by name.
        CreateMap<Torronix.ApciPlus.Architecture.Commands.FileTransfer.IFileTransferEntity, IFileTransferEntity, FileTransferEntity>();
    }
}

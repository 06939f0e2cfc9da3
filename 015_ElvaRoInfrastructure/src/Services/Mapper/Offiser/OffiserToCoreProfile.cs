/*
 * Defines AutoMapper maps that turn offline metadata into the core offline package. Each file map
 * becomes an operation package, and the chassis id is mapped to the core chassis identifier.
 */
using AutoMapper;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;

namespace ElvaRo.Infrastructure.Services.Mapper.Offiser;

internal class OffiserToCoreProfile : Profile
{
    public OffiserToCoreProfile()
    {
        // The package Id is the chassis id's string form, and ChassisIdentifier uses the map for
        // ChassisId. Files go through the FileMap map into Operations, and State is left unset.
        this.CreateMap<OfflineMetadata, IOfflinePackage, OfflinePackage>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.ChassisId.ToString()))
            .ForMember(dest => dest.ChassisIdentifier, opt => opt.MapFrom(src => src.ChassisId))
            .ForMember(dest => dest.Operations, opt => opt.MapFrom(src => src.Files))
            .ForMember(dest => dest.State, opt => opt.Ignore());

        this.CreateMap<FileMap, IOperationPackage, OperationPackage>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.Request, opt => opt.MapFrom(src => src.RequestBody))
            .ForMember(dest => dest.Response, opt => opt.MapFrom(src => src.ResponseBody))
            .ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.Status));

        // With no member rules, properties are matched by name.
        this.CreateMap<ChassisId, IChassisIdentifier, ChassisIdentifier>();
    }
}

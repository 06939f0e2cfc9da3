/*
 * Registers AutoMapper maps that turn the wrapper's request, parameter and definition types into
 * library command and entity types, plus one map in the reverse direction for status filters. All
 * maps are created in the constructor, so they exist once the profile is added to a mapper
 * configuration. Maps given MemberList.None skip the unmapped-member check during configuration
 * validation, while the others keep the default check on destination members. The specific
 * parameter maps reuse the base parameter map through IncludeBase.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Traffic.Tea2;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper;
using ApciPlusTea2 = Torronix.ApciPlus.Tea2;

public partial class DomainToApciPlusProfile : Profile
{
    public DomainToApciPlusProfile()
    {
        // Runs the other way from the rest, from the library filter to the domain filter, with
        // only Statuses configured.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Commands.Fault.StatusFilter, ElvaRo.ApciPlusWrapper.Domain.StatusFilter>(MemberList.None)
            .ForMember(dest => dest.Statuses, opt => opt.MapFrom(src => src.Statuses));

        CreateMap<Tea2TrafficRequest, Torronix.ApciPlus.Tea2.TrafficRequest>(MemberList.None)
            .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection));

        // PrimitiveValue is never filled from the source, while Value and SourceNodes are copied;
        // maps that include this one as a base inherit these rules.
        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IParameter, Torronix.ApciPlus.Architecture.Entities.IParameter>(MemberList.None)
            .ForMember(dest => dest.PrimitiveValue, opt => opt.Ignore())
            .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes))
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value));

        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IMixedParameter, Torronix.ApciPlus.MixedArchitectures.MixedParameter>(MemberList.None)
            .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes));

        // IncludeBase brings in the base parameter rules, so an address parameter gets Value
        // copied and PrimitiveValue left alone without restating them.
        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IAddressParameter, Torronix.ApciPlus.Tea2.AddressParameter>(MemberList.None)
        .IncludeBase<ElvaRo.ApciPlusWrapper.Domain.IParameter, Torronix.ApciPlus.Architecture.Entities.IParameter>()
            .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes));

        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IPidParameter, Torronix.ApciPlus.Tea2.PidParameter>(MemberList.None)
                .IncludeBase<ElvaRo.ApciPlusWrapper.Domain.IParameter, Torronix.ApciPlus.Architecture.Entities.IParameter>()
            .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes));

        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IPpidParameter, Torronix.ApciPlus.Tea2.PpidParameter>(MemberList.None)
                .IncludeBase<ElvaRo.ApciPlusWrapper.Domain.IParameter, Torronix.ApciPlus.Architecture.Entities.IParameter>()
            .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes));

        CreateMap<ElvaRo.ApciPlusWrapper.Domain.ITea2PlusParameter, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>(MemberList.None)
                .IncludeBase<ElvaRo.ApciPlusWrapper.Domain.IParameter, Torronix.ApciPlus.Architecture.Entities.IParameter>()
            .ForMember(dest => dest.SourceNodes, opt => opt.MapFrom(src => src.SourceNodes));

        // The result is the object held in Wrapped itself, so no new test entity is built and no
        // member mapping runs.
        CreateMap<ElvaRo.ApciPlusWrapper.Domain.OnVehicleTestDefinition, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusOnVehicleTest>()
              .ConvertUsing((src, ctx) => src.Wrapped);

        // This map keeps destination validation, so Executor must be ignored explicitly for the
        // configuration to pass.
        CreateMap<Tea2SetEcuNormalModeRequest, ApciPlusTea2.SetEcuNormalMode>()
            .ForMember(dest => dest.Executor, opt => opt.Ignore())
            .ForMember(dest => dest.Connection, opt => opt.MapFrom(src => src.Connection))
            .ForMember(dest => dest.Node, opt => opt.MapFrom(src => src.Node));

        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IFileTransferSpecification, Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer.FileTransferSpecification>()
            .ForMember(dest => dest.Files, opt => opt.MapFrom(src => src.Files));

        CreateMap<ElvaRo.ApciPlusWrapper.Domain.IDoipEntityRequestProperties, Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest.DoipEntityRequestProperties>()
            .ForMember(dest => dest.Flags, opt => opt.MapFrom(src => src.Flags));
    }
}

/*
 * Registers AutoMapper maps that turn the two wrapper node interfaces into core node value
 * objects, sorting each node's identification components into destination members by their module
 * type. The profile is a partial class, and this constructor holds the node maps for these two bus
 * generations.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.NodeAggregate;


namespace ElvaRo.Core.ActorModel.Services.Mapper;

internal partial class ApciPlusWrapperToValueObjectProfile : Profile
{
    /// <summary>
    /// AutoMapper runs this constructor when the profile is added to a mapper configuration, so the
    /// maps below exist only after that setup.
    /// </summary>
    public ApciPlusWrapperToValueObjectProfile()
    {
        // Members mapped with Where receive every component of the matching module type, which may
        // be an empty sequence. ConfigurationData and MapData use FirstOrDefault, so they get only
        // the first match, or null when none matches. EcuData takes any component whose type is
        // contained in Tea2DataSetModuleTypeList.
        CreateMap<ITea2Node, J1587Node>()
            .ForMember(dest => dest.Hardware, opt => opt.MapFrom(src => src.Identification.Components.Where(x=>x.ModuleType==Tea2ModuleType.OsKernel)))
            .ForMember(dest => dest.Software, opt => opt.MapFrom(src => src.Identification.Components.Where(x=>x.ModuleType==Tea2ModuleType.EcuApplicationKernel)))
            .ForMember(dest => dest.ConfigurationData, opt => opt.MapFrom(src => src.Identification.Components.FirstOrDefault(x=>x.ModuleType==Tea2ModuleType.CalibrationKernelFile)))
            .ForMember(dest => dest.EcuApplication, opt => opt.MapFrom(src => src.Identification.Components.Where(x=>x.ModuleType==Tea2ModuleType.EcuApplicationFile)))
            .ForMember(dest => dest.EcuData, opt => opt.MapFrom(src => src.Identification.Components.Where(x=>Tea2DataSetModuleTypeList.Contains(x.ModuleType))))
            .ForMember(dest => dest.MapData, opt => opt.MapFrom(src => src.Identification.Components.FirstOrDefault(x=>x.ModuleType==Tea2ModuleType.MapApplicationFile)))
            .ForMember(dest => dest.ProtocolData, opt => opt.MapFrom(src => src.Identification.Components.Where(x=>x.ModuleType==Tea2ModuleType.ProtocolFile)))
            .ForMember(dest => dest.TransmissionData, opt => opt.MapFrom(src => src.Identification.Components.Where(x=>x.ModuleType==Tea2ModuleType.TransmissionFile)))
            .ReverseMap();

        // Components come from two lists here: FuelMap and FormulaData read DataComponents, and
        // every other member reads SoftwareComponents. Unlike the map above, Hardware and
        // ProtocolData take only the first match. EcuData matches CalibrationFile alone, and no
        // TransmissionData member is mapped.
        CreateMap<ITea2PlusNode, Iso15765CanNode>()
            .ForMember(dest => dest.Hardware, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.FirstOrDefault(x => x.ModuleType == Tea2PlusModuleType.OsKernel)))
            .ForMember(dest => dest.Software, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.Where(x => x.ModuleType == Tea2PlusModuleType.EcuApplicationKernel)))
            .ForMember(dest => dest.ConfigurationData, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.FirstOrDefault(x => x.ModuleType == Tea2PlusModuleType.CalibrationKernelFile)))
            .ForMember(dest => dest.EcuData, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.Where(x => x.ModuleType == Tea2PlusModuleType.CalibrationFile)))
            .ForMember(dest => dest.EcuApplication, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.Where(x => x.ModuleType == Tea2PlusModuleType.EcuApplicationFile)))
            .ForMember(dest => dest.MapData, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.FirstOrDefault(x => x.ModuleType == Tea2PlusModuleType.MapApplicationKernel)))
            .ForMember(dest => dest.FuelMap, opt => opt.MapFrom(src => src.Identification.DataComponents.Where(x => x.ModuleType == Tea2PlusModuleType.FuelMap)))
            .ForMember(dest => dest.ProtocolData, opt => opt.MapFrom(src => src.Identification.SoftwareComponents.FirstOrDefault(x => x.ModuleType == Tea2PlusModuleType.ProtocolFile)))
            .ForMember(dest => dest.FormulaData, opt => opt.MapFrom(src => src.Identification.DataComponents.Where(x => x.ModuleType == Tea2PlusModuleType.Formula)))
            .ReverseMap(); 
    }
}

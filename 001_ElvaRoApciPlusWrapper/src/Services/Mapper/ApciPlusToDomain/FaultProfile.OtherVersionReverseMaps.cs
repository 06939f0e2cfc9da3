/*
 * Configures AutoMapper conversions from the APCI Plus library's fault types into the wrapper's
 * domain fault models and Tea2/Tea2Plus response commands. The fault, fault id and Tea2Plus fault
 * maps use ReverseMap, so domain objects can also be mapped back. Progress objects and final
 * result objects both fill the same response types. Progress maps copy the reported percentage and
 * faults, while result maps fix the percentage at 100 and pass the whole result object into the
 * results member. Every response map ignores Exception and sets IsComplete to false.
 */
using System;
using AutoMapper;
using JetBrains.Annotations;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.ECU.Entities;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus.Entities;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ApciExtendedData = Torronix.ApciPlus.Tea2Plus.Entities.ExtendedData;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain
{
    public class FaultProfile
        : Profile
    {
        public FaultProfile()
        {
            // MapBase is called a second time after ReverseMap so that the reverse map,
            // Domain.Tea2PlusFault to Tea2PlusFault, also gets that configuration.
            CreateMap<Tea2PlusFault, Domain.Tea2PlusFault>()
                .MapBase<Tea2PlusFault, Domain.Tea2PlusFault>()
                .ForMember(f => f.ExtendedDatas, opt => opt.MapFrom(src => src.ExtendedDatas))
                .ForMember(f => f.Snapshots, opt => opt.MapFrom(src => src.Snapshots))
                .ReverseMap()
                .MapBase<Domain.Tea2PlusFault, Tea2PlusFault>();

            // Each member is named explicitly, and ReverseMap adds the Domain.Fault to Fault
            // direction to the same profile.
            CreateMap<Fault, Domain.Fault>()
                .ForMember(dest => dest.FaultId, opt => opt.MapFrom(src => src.FaultId))
                .ForMember(f => f.FaultType, opt => opt.MapFrom(src => src.FaultType))
                .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeId))
                .ForMember(dest => dest.FaultCode, opt => opt.MapFrom(src => src.FaultCode))
                .ReverseMap();

            // Maps only FaultType and NodeId explicitly. Any other members with matching names are
            // still mapped by AutoMapper's name convention.
            CreateMap<FaultId, Domain.FaultId>()
                .ForMember(f => f.FaultType, opt => opt.MapFrom(src => src.FaultType))
                .ForMember(f => f.NodeId, opt => opt.MapFrom(src => src.NodeId))
                .ReverseMap();

            // Exception and VehicleFaultClearingResults are ignored, so they keep their defaults
            // on progress updates and are not reported as unmapped when the configuration is
            // validated.
            CreateMap<VehicleFaultClearingProgress, Tea2PlusVehicleFaultClearingResponse>()
                .ForMember(f => f.Exception, opt => opt.Ignore())
                .ForMember(f => f.PercentageProgress, opt => opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(f => f.VehicleFaultClearingResults, opt => opt.Ignore())
                .ForMember(f => f.IsComplete, opt => opt.MapFrom(_ => false));

            // VehicleFaultClearingResults is mapped from the whole source object. This needs
            // AutoMapper to find a map from IFaultClearingResults to that member's type.
            CreateMap<IFaultClearingResults, Tea2PlusVehicleFaultClearingResponse>()
                .ForMember(f => f.Exception, opt => opt.Ignore())
                .ForMember(f => f.PercentageProgress, opt => opt.MapFrom(_ => 100))
                .ForMember(f => f.VehicleFaultClearingResults, opt => opt.MapFrom(src => src))
                .ForMember(f => f.IsComplete, opt => opt.MapFrom(_ => false));

            // FaultRequestProgress and IFaultResults are mapped to both a Tea2Plus and a Tea2
            // response. The destination type the caller asks for decides which of these maps runs.
            CreateMap<FaultRequestProgress, Tea2PlusVehicleFaultResponse>()
                .ForMember(f => f.Exception, opt => opt.Ignore())
                .ForMember(f => f.PercentageProgress, opt => opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(f => f.Tea2PlusFaultResponseFaults, opt => opt.MapFrom(src => src.Faults))
                .ForMember(f => f.IsComplete, opt => opt.MapFrom(_ => false));

            // A finished result reports 100 percent, whatever progress was reported before it.
            CreateMap<IFaultResults, Tea2PlusVehicleFaultResponse>()
                .ForMember(f => f.Exception, opt => opt.Ignore())
                .ForMember(f => f.PercentageProgress, opt => opt.MapFrom(_ => 100))
                .ForMember(f => f.Tea2PlusFaultResponseFaults, opt => opt.MapFrom(src => src))
                .ForMember(f => f.IsComplete, opt => opt.MapFrom(_ => false));


            // The Tea2 maps mirror the Tea2Plus ones, but they target Tea2FaultResponseFaults.
            CreateMap<FaultRequestProgress, Tea2VehicleFaultResponse>()
                .ForMember(f => f.PercentageProgress, opt => opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(f => f.Tea2FaultResponseFaults, opt => opt.MapFrom(src => src.Faults))
                .ForMember(f => f.IsComplete, opt => opt.MapFrom(_ => false))
                .ForMember(f => f.Exception, opt => opt.Ignore());

            CreateMap<IFaultResults, Tea2VehicleFaultResponse>()
                .ForMember(f => f.PercentageProgress, opt => opt.MapFrom(_ => 100))
                .ForMember(f => f.Tea2FaultResponseFaults, opt => opt.MapFrom(src => src))
                .ForMember(f => f.IsComplete, opt => opt.MapFrom(_ => false))
                .ForMember(f => f.Exception, opt => opt.Ignore());


            // Only these three members are configured explicitly. The rest follow name matching.
            CreateMap<IDtcImplementationInfo, Domain.DtcImplementationInfo>()
                .ForMember(f => f.PossibleRootCauses, opt => opt.MapFrom(src => src.PossibleRootCauses))
                .ForMember(f => f.ObservableSymptoms, opt => opt.MapFrom(src => src.ObservableSymptoms))
                .ForMember(f => f.VehicleModeSpecificDtc, opt => opt.MapFrom(src => src.VehicleModeSpecificDtc));

            // The alias binds the source to the Tea2Plus ExtendedData entity.
            CreateMap<ApciExtendedData, Domain.ExtendedData>()
                .ForMember(f => f.InterpretedValue, opt => opt.MapFrom(src => src.InterpretedValue));
        }
    }
}

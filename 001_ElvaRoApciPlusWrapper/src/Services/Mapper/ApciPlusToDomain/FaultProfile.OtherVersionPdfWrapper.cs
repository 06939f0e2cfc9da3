/*
 * Registers AutoMapper maps that turn fault-reading, fault-clearing and fault-detail results from
 * the ApciPlus libraries into the wrapper's domain types. All mappings are declared in the profile
 * constructor, so they take effect once the profile is added to a mapper configuration. Nested
 * values such as fault identifiers, extended data and date-time records are converted by the maps
 * declared here when the outer maps reach them.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ApciPlusIFaultAggregate = Torronix.ApciPlus.Architecture.Entities.Aggregates.IFaultAggregate;
using ApciPlusIDtc = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.IDtc;
using ApciPlusDtcStatus = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DtcStatus;
using ApciPlusIFault = Torronix.ApciPlus.Architecture.Entities.IFault;
using ElvaRoIFault = ElvaRo.ApciPlusWrapper.Domain.IFault;
using ApciPlusDtcAndFault = Torronix.ApciPlus.Architecture.Entities.Aggregates.DtcAndFault;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain
{
    public class FaultProfile : Profile
    {
        /// <summary>
        /// https://github.com/devlooped-forks/AutoMapper/wiki/Configuration-validation
        /// </summary>
        public FaultProfile()
        {
            // A finished fault result is passed whole to FaultsResponse, so its conversion relies
            // on a separate map from the results type, and progress is fixed at 100 to mark
            // completion. PdfWrapperException is ignored so configuration validation does not
            // report it as unmapped.
            CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultResults, Tea2FaultResponse>()
                .ForMember(dest => dest.FaultsResponse, opt => opt.MapFrom(src => src))
                .ForMember(dest => dest.ProgressResponse, opt => opt.MapFrom(_ => 100))
                .ForMember(dest => dest.Success, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.PdfWrapperException, opt => opt.Ignore());

            // Unlike the finished-result map, in-progress updates take the fault list and the
            // reported percentage from the source, so a caller sees, for example, 40 while reading
            // continues; Success stays false in both maps.
            CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultRequestProgress, Tea2FaultResponse>()
                .ForMember(dest => dest.FaultsResponse, opt => opt.MapFrom(src => src.Faults))
                .ForMember(dest => dest.ProgressResponse, opt => opt.MapFrom(src => src.ProgressPercentage))
                .ForMember(dest => dest.Success, opt => opt.MapFrom(_ => false))
                .ForMember(dest => dest.PdfWrapperException, opt => opt.Ignore());


            CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ExtendedData, Domain.ExtendedData>()
                .ForMember(dest => dest.RecordNumber, opt => opt.MapFrom(src => src.RecordNumber));


            CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.IDateTimeRecord, Domain.ValueRecord.DateTimeRecord>()
                .ForMember(dest => dest.Value, opt => opt.MapFrom(src => src.Value));
            
            // With no member options, members are matched by name only.
            CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ExtendedDataRecordNumber, Domain.ExtendedDataRecordNumber>();

            CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFaultId, Domain.Tea2PlusFaultId>()
                .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeId))
                .ForMember(dest => dest.Dtc, opt => opt.MapFrom(src => src.Dtc));


            CreateMap<Torronix.ApciPlus.Tea2.FaultClearingResult, Domain.FaultClearingResult>()
                .ForMember(dest => dest.PdfWrapperException,
                    opt => opt.MapFrom(src => src.Error));

            CreateMap<Torronix.ApciPlus.Tea2Plus.Results.FaultClearingResult, Domain.Tea2PlusFaultClearingResult>()
                .ForMember(dest => dest.PdfWrapperException,
                    opt => opt.MapFrom(src => src.NegativeResponses))
                .ForMember(dest => dest.PdfWrapperException,
                    opt => opt.MapFrom(src => src.Error));

            // The null-coalescing chain keeps the first non-null error in this order: with Error
            // null and both ErrorOnReset and ErrorOnSecondClear set, the reset error is used and
            // the second-clear error is dropped.
            CreateMap<VehicleFaultClearingResult, Domain.Tea2PlusVehicleFaultClearingResult>()
                .ForMember(dest => dest.PdfWrapperException,
                    opt => opt.MapFrom(src => src.Error ?? src.ErrorOnFirstClear ?? src.ErrorOnReset ?? src.ErrorOnSecondClear));
                    
            CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.PrimitiveValue, IPrimitiveValue>();
        }
    }
}

/*
 * Registers AutoMapper maps that turn APCI Plus fault-count, fault-clearing and fault-read
 * progress reports and final results into the wrapper's Tea2 and Tea2Plus response objects, plus a
 * member-by-member map for a single Tea2Plus fault. Each Tea2/Tea2Plus alias pair below names one
 * and the same library type, so each source type is mapped twice, once per response family, and
 * AutoMapper tells the maps apart by the (source, destination) pair chosen in the Map call.
 * Progress maps copy the reported percentage where a rule says so, result maps pin it to 100, and
 * every response map here sets Status to false and leaves ApciPlusException unmapped.
 */
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.FaultCount.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultCount.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Domain;
using Tea2Domain = ElvaRo.ApciPlusWrapper.Domain;
using Tea2PlusDomain = ElvaRo.ApciPlusWrapper.Domain;

using ApciPlusTea2FaultCountRequestProgress =
    Torronix.ApciPlus.Architecture.Commands.Fault.FaultCountRequestProgress;

using ApciPlusTea2PlusFaultCountRequestProgress =
    Torronix.ApciPlus.Architecture.Commands.Fault.FaultCountRequestProgress;

using ApciPlusTea2FaultCountResult =
    Torronix.ApciPlus.Architecture.Results.IFaultCountResults;

using ApciPlusTea2PlusFaultCountResult =
    Torronix.ApciPlus.Architecture.Results.IFaultCountResults;

using ApciPlusTea2FaultClearingRequestProgress =
    Torronix.ApciPlus.Architecture.Commands.Fault.FaultClearingProgress;

using ApciPlusTea2PlusFaultClearingRequestProgress =
    Torronix.ApciPlus.Architecture.Commands.Fault.FaultClearingProgress;

using ApciPlusTea2FaultClearingResult =
    Torronix.ApciPlus.Architecture.Results.IFaultClearingResults;

using ApciPlusTea2PlusFaultClearingResult =
    Torronix.ApciPlus.Architecture.Results.IFaultClearingResults;

using ApciPlusTea2FaultRequestProgress =
    Torronix.ApciPlus.Architecture.Commands.Fault.FaultRequestProgress;

using ApciPlusTea2PlusFaultRequestProgress =
    Torronix.ApciPlus.Architecture.Commands.Fault.FaultRequestProgress;

using ApciPlusTea2FaultResult =
    Torronix.ApciPlus.Architecture.Results.IFaultResults;

using ApciPlusTea2PlusFaultResult =
    Torronix.ApciPlus.Architecture.Results.IFaultResults;

using ApciPlusTea2PlusFaultId = Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFaultId;
using ApciPlusTea2PlusNodeId = Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNodeId;
using ApciPlusDtc = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc;
using ApciPlusDtcStatusByte =
    Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DtcStatusByte;
using ApciPlusStatus = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Status;
using ApciPlusTea2PlusFault = Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFault;


namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

/// <summary>
/// The maps exist only once this profile is added to a mapper configuration; the profile holds no
/// state beyond the maps its constructor registers.
/// </summary>
public class FaultProfile : Profile
{
    /// <summary>
    /// Each member marked Ignore keeps its default value after mapping and still counts as
    /// configured, so configuration validation does not flag it; dropping an Ignore without a
    /// MapFrom can make validation fail when the source has no member of the same name.
    /// </summary>
    public FaultProfile()
    {
        // A count still in progress leaves PendingFaults at its default; ProgressPercentage has no
        // rule here, so it is filled only if AutoMapper's same-name convention finds a matching
        // source member.
        CreateMap<ApciPlusTea2FaultCountRequestProgress, Tea2FaultCountResponse>()
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.PendingFaults,
                opt => opt.Ignore()
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Same rules as the Tea2 count progress map; since both aliases name one progress type,
        // the same progress object can become either response depending on the destination type
        // requested.
        CreateMap<ApciPlusTea2PlusFaultCountRequestProgress, Tea2PlusFaultCountResponse>()
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.PendingFaults,
                opt => opt.Ignore()
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // A finished count always reports 100 percent. PendingFaults is ignored here as well, so
        // the response's PendingFaults keeps its default after mapping whatever the result holds.
        CreateMap<ApciPlusTea2FaultCountResult, Tea2FaultCountResponse>()
            .ForMember(
                dest => dest.ProgressPercentage, 
                opt => opt.MapFrom(_ => 100)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.PendingFaults,
                opt => opt.Ignore()
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Tea2Plus twin of the count result map: 100 percent, Status false, PendingFaults and
        // ApciPlusException left at their defaults.
        CreateMap<ApciPlusTea2PlusFaultCountResult, Tea2PlusFaultCountResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(_ => 100)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.PendingFaults,
                opt => opt.Ignore()
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // The percentage is copied straight through, so a progress report at 40 gives a response
        // at 40; FaultClearing stays at its default because only the result maps fill it.
        CreateMap<ApciPlusTea2FaultClearingRequestProgress, Tea2FaultClearingResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.FaultClearing,
                opt => opt.Ignore()
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Tea2Plus twin of the clearing progress map, with the same copied percentage and ignored
        // FaultClearing.
        CreateMap<ApciPlusTea2PlusFaultClearingRequestProgress, Tea2PlusFaultClearingResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.FaultClearing,
                opt => opt.Ignore()
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // FaultClearing is built from the whole result object rather than one of its members, so
        // AutoMapper needs a map from the result type to the FaultClearing member's type when this
        // map runs or is validated; without one, mapping throws.
        CreateMap<ApciPlusTea2FaultClearingResult, Tea2FaultClearingResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(_ => 100)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.FaultClearing,
                opt => opt.MapFrom(src => src)
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Tea2Plus twin of the clearing result map; it resolves FaultClearing from the whole
        // result in the same way and has the same need for a matching map.
        CreateMap<ApciPlusTea2PlusFaultClearingResult, Tea2PlusFaultClearingResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(_ => 100)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.FaultClearing,
                opt => opt.MapFrom(src => src)
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Both the percentage and the Faults carried by the progress report are copied, so faults
        // can reach the response before the read completes; each element is converted through the
        // map that matches its type, such as the Tea2PlusFault map below.
        CreateMap<ApciPlusTea2FaultRequestProgress, Tea2FaultResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage)
            )
            .ForMember(
                dest => dest.Faults,
                opt => opt.MapFrom(src => src.Faults)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Tea2Plus twin of the fault progress map, copying the percentage and the Faults the same
        // way.
        CreateMap<ApciPlusTea2PlusFaultRequestProgress, Tea2PlusFaultResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage)
            )
            .ForMember(
                dest => dest.Faults,
                opt => opt.MapFrom(src => src.Faults)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // The result object itself is the source for Faults, so AutoMapper converts the whole
        // result into the Faults member's type; ProgressPercentage is fixed at 100 because a
        // result means the read is over.
        CreateMap<ApciPlusTea2FaultResult, Tea2FaultResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(_ => 100)
            )
            .ForMember(
                dest => dest.Faults,
                opt => opt.MapFrom(src => src)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Tea2Plus twin of the fault result map: Faults comes from the whole result and the
        // percentage is fixed at 100.
        CreateMap<ApciPlusTea2PlusFaultResult, Tea2PlusFaultResponse>()
            .ForMember(
                dest => dest.ProgressPercentage,
                opt => opt.MapFrom(_ => 100)
            )
            .ForMember(
                dest => dest.Faults,
                opt => opt.MapFrom(src => src)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(_ => false)
            )
            .ForMember(
                dest => dest.ApciPlusException,
                opt => opt.Ignore()
            );

        // Copies six members that share names on both sides, which AutoMapper's naming convention
        // would also match; the explicit lambdas make a rename on either side a compile error
        // instead of a member that silently goes unmapped.
        CreateMap<ApciPlusTea2PlusFault, Tea2PlusFault>()
            .ForMember(
                dest => dest.Id,
                opt => opt.MapFrom(src => src.Id)
            )
            .ForMember(
                dest => dest.NodeId,
                opt => opt.MapFrom(src => src.NodeId)
            )
            .ForMember(
                dest => dest.Dtc,
                opt => opt.MapFrom(src => src.Dtc)
            )
            .ForMember(
                dest => dest.DtcStatusByte,
                opt => opt.MapFrom(src => src.DtcStatusByte)
            )
            .ForMember(
                dest => dest.Status,
                opt => opt.MapFrom(src => src.Status)
            )
            .ForMember(
                dest => dest.DtcStatusByteCaptions,
                opt => opt.MapFrom(src => src.DtcStatusByteCaptions)
            );
    }
}

/*
 * An AutoMapper profile that turns fault data from the Torronix ApciPlus library (TEA2 and
 * TEA2Plus fault IDs, faults, extended data, clearing results and fault-count, fault-read and
 * fault-clearing outcomes) into the wrapper's domain types. The entity maps come first, and the
 * response maps rely on them to convert nested fault and clearing-result collections. Each
 * response type has two maps: one from a progress object that fills only ProgressPercentage, and
 * one from a results interface that fills the payload and the exception. IsSuccess is ignored in
 * every response map, so these maps never set it. Every map uses MemberList.None, so configuration
 * validation flags no unmapped members.
 */
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Fault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.FaultCount.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using AutoMapper;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using IDtc = ElvaRo.ApciPlusWrapper.Domain.IDtc;
using IDtcImplementationInfo = Torronix.ApciPlus.Architecture.IDtcImplementationInfo;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

/// <summary>
/// Registers its maps through Profile, so they take effect only once the profile is added to a
/// MapperConfiguration.
/// </summary>
public class FaultProfile : Profile
{
    /// <summary>
    /// All maps are declared in the constructor. AutoMapper resolves maps for nested members when
    /// the configuration is built, so a map may use another map declared further down.
    /// </summary>
    public FaultProfile()
    {
        // MemberList.None only turns off validation. Destination members not listed here are still
        // filled by name convention where a source member matches, and otherwise keep their
        // constructed value.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFaultId, Domain.Tea2PlusFaultId>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.NodeId,
                opt => opt.MapFrom(src => src.NodeId))
            .ForMember(apciPlusObject => apciPlusObject.DTC,
                opt => opt.MapFrom(src => src.Dtc));

        // The source's single DtcStatus object is split into two destination members, DtcStatus
        // from its Value and DtcStatusBit from its Bit. AutoMapper's expression-based MapFrom
        // guards the member chain, so a null DtcStatus gives default values and does not throw.
        // DiagnosticTroubleCodeStatus is ignored, so it keeps whatever the domain object sets on
        // construction.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFault, Domain.Tea2PlusFault>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.Id,
                opt => opt.MapFrom(src => src.Id))
            .ForMember(apciPlusObject => apciPlusObject.NodeId,
                opt => opt.MapFrom(src => src.NodeId))
            .ForMember(apciPlusObject => apciPlusObject.Dtc,
                opt => opt.MapFrom(src => src.Dtc))
            .ForMember(apciPlusObject => apciPlusObject.DtcStatus,
                opt => opt.MapFrom(src => src.DtcStatus.Value))
            .ForMember(apciPlusObject => apciPlusObject.DtcStatusBit,
                opt => opt.MapFrom(src => src.DtcStatus.Bit))
            .ForMember(apciPlusObject => apciPlusObject.ExtendedDatas,
                opt => opt.MapFrom(src => src.ExtendedData))
            .ForMember(apciPlusObject => apciPlusObject.DiagnosticTroubleCodeStatus,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.Snapshots,
                opt => opt.MapFrom(src => src.Snapshots));

        // Used for each element when Tea2PlusFault.ExtendedData is copied into ExtendedDatas
        // above. The source's RecordId becomes RecordNumber, and each entry in Records is mapped
        // by whatever map matches its element type.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ExtendedData, Domain.ExtendedData>(
                MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.RecordNumber,
                opt => opt.MapFrom(src => src.RecordId))
            .ForMember(apciPlusObject => apciPlusObject.Records,
                opt => opt.MapFrom(src => src.Records));

        // The source is the library's IDateTimeRecord interface, so any object handled through
        // that interface maps to the concrete domain DateTimeRecord, copying only Value.
        CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.IDateTimeRecord, Domain.ValueRecord.DateTimeRecord>(
                MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.Value,
                opt => opt.MapFrom(src => src.Value));

        // The TEA2 fault ID's Protocol member becomes the domain FaultType, and NodeId is copied
        // under the same name.
        CreateMap<Torronix.ApciPlus.Tea2.FaultId, Domain.FaultId>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.NodeId,
                opt => opt.MapFrom(src => src.NodeId))
            .ForMember(apciPlusObject => apciPlusObject.FaultType,
                opt => opt.MapFrom(src => src.Protocol));

        // Renames two members: the source's FaultId goes into FaultCode and Type goes into
        // FaultType. Id and NodeId are copied directly.
        CreateMap<Torronix.ApciPlus.Tea2.Fault, Domain.Fault>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.Id,
                opt => opt.MapFrom(src => src.Id))
            .ForMember(apciPlusObject => apciPlusObject.FaultCode,
                opt => opt.MapFrom(src => src.FaultId))
            .ForMember(apciPlusObject => apciPlusObject.FaultType,
                opt => opt.MapFrom(src => src.Type))
            .ForMember(apciPlusObject => apciPlusObject.NodeId,
                opt => opt.MapFrom(src => src.NodeId));

        // The TEA2Plus clearing result holds a vehicle part and a channel part, which are copied
        // into VehicleFaultClearingResult and ChannelFaultClearingResult.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Results.FaultClearingResult,
                Tea2PlusFaultClearingResult>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.VehicleFaultClearingResult,
                opt => opt.MapFrom(src => src.VehicleResult))
            .ForMember(apciPlusObject => apciPlusObject.ChannelFaultClearingResult,
                opt => opt.MapFrom(src => src.ChannelResult));

        // For the TEA2 clearing result, the cleared FaultId is copied into the destination's Fault
        // member, alongside the Success flag.
        CreateMap<Torronix.ApciPlus.Tea2.FaultClearingResult, Domain.FaultClearingResult>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.Fault,
                opt => opt.MapFrom(src => src.FaultId))
            .ForMember(apciPlusObject => apciPlusObject.Success,
                opt => opt.MapFrom(src => src.Success));

        // Copies the cleared vehicle fault ID and the list of channel fault IDs. Elements are
        // converted by whichever map matches their types.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Results.VehicleFaultClearingResult,
                Tea2PlusVehicleFaultClearingResult>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.VehicleFaultId,
                opt => opt.MapFrom(src => src.VehicleFaultId))
            .ForMember(apciPlusObject => apciPlusObject.ChannelFaultIds,
                opt => opt.MapFrom(src => src.ChannelFaultIds));

        // Maps the interface-typed implementation info, copying only RootCauses, Symptoms and
        // VehicleModeFlags into the domain DtcImplementationInfo.
        CreateMap<IDtcImplementationInfo, Domain.DtcImplementationInfo>(
                MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.RootCauses,
                opt => opt.MapFrom(src => src.RootCauses))
            .ForMember(apciPlusObject => apciPlusObject.Symptoms,
                opt => opt.MapFrom(src => src.Symptoms))
            .ForMember(apciPlusObject => apciPlusObject.VehicleModeFlags,
                opt => opt.MapFrom(src => src.VehicleModeFlags));

        #region TEA2Plus

        // Progress map for a fault-count request. Only the percentage is copied. FaultCount,
        // IsSuccess and the exception are ignored, so a report at 40 yields ProgressPercentage 40
        // with FaultCount left at its default.
        CreateMap<FaultCountRequestProgress, Tea2PlusFaultCountResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.FaultCount,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore());

        // Completion map for the same response type. It is the mirror of the progress map:
        // ProgressPercentage and IsSuccess are ignored, and FaultCount and the library exception
        // (renamed to ApciPlusWrapperException) are copied.
        CreateMap<IFaultCountResults, Tea2PlusFaultCountResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.FaultCount,
                opt => opt.MapFrom(src => src.FaultCount))
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));

        CreateMap<FaultRequestProgress, Tea2PlusFaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore());

        CreateMap<IFaultResults, Tea2PlusFaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt =>
                {
                    // Condition is tested against the source before the value is resolved. With a
                    // null source the member is skipped, and a response being mapped onto keeps
                    // its existing Faults.
                    opt.Condition(src => src is not null);
                    // The ternary returns default for a null source, a second guard if the member
                    // is resolved anyway. Each element of Faults is converted by the matching
                    // fault map.
                    opt.MapFrom(src => src != null ? src.Faults : default);
                })
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));


        // Progress map for vehicle fault clearing. It copies only ProgressPercentage, so
        // VehicleFaultClearingResults stays unset until the results map runs.
        CreateMap<VehicleFaultClearingProgress, Tea2PlusVehicleFaultClearingResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.VehicleFaultClearingResults,
                opt => opt.Ignore());

        // Results map for the same response. The clearing results list and the exception are
        // copied, and the percentage is ignored.
        CreateMap<IFaultClearingResults, Tea2PlusVehicleFaultClearingResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.VehicleFaultClearingResults,
                opt =>
                {
                    // As with faults, a null source skips this member instead of overwriting
                    // existing clearing results with null.
                    opt.Condition(src => src is not null);
                    opt.MapFrom(src => src != null ? src.VehicleFaultClearingResults : default);
                })
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));

        // FaultRequestProgress is also the source for several other responses. AutoMapper picks
        // the map by the destination type the caller asks for, so these registrations do not
        // clash.
        CreateMap<FaultRequestProgress, Tea2PlusVehicleFaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore());

        // Results map for vehicle fault reads. It has the same shape as the TEA2Plus fault-read
        // results map: Faults is guarded against a null source, and the exception is renamed.
        CreateMap<IFaultResults, Tea2PlusVehicleFaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt =>
                {
                    // A null source leaves Faults untouched. A non-null source copies its Faults
                    // list element by element.
                    opt.Condition(src => src is not null);
                    opt.MapFrom(src => src != null ? src.Faults : default);
                })
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));

        #endregion

        #region TEA2

        // TEA2 fault-read progress. The update carries only the percentage, and the payload,
        // success flag and exception are ignored.
        CreateMap<FaultRequestProgress, Tea2FaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore());

        // TEA2 fault-read completion. The percentage and IsSuccess are ignored, so a completed
        // read does not reset the progress value already on a response it is mapped onto.
        CreateMap<IFaultResults, Tea2FaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt =>
                {
                    // The same null-source guard as in the TEA2Plus maps, so a missing results
                    // object never clears Faults.
                    opt.Condition(src => src is not null);
                    opt.MapFrom(src => src != null ? src.Faults : default);
                })
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));

        // TEA2 vehicle fault-read progress, the same pattern as the other progress maps: only
        // ProgressPercentage is copied.
        CreateMap<FaultRequestProgress, Tea2VehicleFaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore());

        // TEA2 vehicle fault-read completion. Faults and ApciPlusWrapperException come from the
        // results interface.
        CreateMap<IFaultResults, Tea2VehicleFaultResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.Faults,
                opt =>
                {
                    // A null source skips this member, and a non-null one supplies its Faults.
                    opt.Condition(src => src is not null);
                    opt.MapFrom(src => src != null ? src.Faults : default);
                })
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));

        // Progress map from FaultClearingProgress to the TEA2Plus clearing response. It copies
        // only the percentage and leaves FaultClearingResults unset.
        CreateMap<FaultClearingProgress, Tea2PlusFaultClearingResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.FaultClearingResults,
                opt => opt.Ignore());

        // Completion map for that clearing response. It copies FaultClearingResults and the
        // exception, and ignores the percentage and IsSuccess.
        CreateMap<IFaultClearingResults, Tea2PlusFaultClearingResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.FaultClearingResults,
                opt =>
                {
                    // Guards FaultClearingResults so that a null source does not overwrite results
                    // already on the destination.
                    opt.Condition(src => src is not null);
                    opt.MapFrom(src => src != null ? src.FaultClearingResults : default);
                })
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));

        // The same FaultClearingProgress source also maps to the TEA2 clearing response, again
        // copying only ProgressPercentage.
        CreateMap<FaultClearingProgress, Tea2FaultClearingResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.FaultClearingResults,
                opt => opt.Ignore());

        // TEA2 clearing completion. It copies the results list and the exception, and ignores the
        // percentage and success flag like every other results map.
        CreateMap<IFaultClearingResults, Tea2FaultClearingResponse>(MemberList.None)
            .ForMember(apciPlusObject => apciPlusObject.ProgressPercentage,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.IsSuccess,
                opt => opt.Ignore())
            .ForMember(apciPlusObject => apciPlusObject.FaultClearingResults,
                opt =>
                {
                    // A null source skips FaultClearingResults. Otherwise its list is copied and
                    // each element is converted by the clearing-result maps.
                    opt.Condition(src => src is not null);
                    opt.MapFrom(src => src != null ? src.FaultClearingResults : default);
                })
            .ForMember(apciPlusObject => apciPlusObject.ApciPlusWrapperException,
                opt => opt.MapFrom(src => src.ApciPlusException));

        #endregion
    }
}

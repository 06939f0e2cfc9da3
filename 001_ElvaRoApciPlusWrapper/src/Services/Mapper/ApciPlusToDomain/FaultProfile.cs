/*
 * Registers AutoMapper maps that turn the APCI+ library's fault reading, fault counting and fault
 * clearing output into the wrapper's domain responses and entities, for both the Tea2 and Tea2Plus
 * variants. Each operation has two response maps: a progress map that copies ProgressPercentage
 * and leaves the final payload unset, and a result map that fixes Progress at 100 and maps the
 * library's result collection itself into Faults or Result. Every response map here sets Cancelled
 * to false and ignores Error. Entity maps for faults, fault ids and clearing results are declared
 * on a library base interface, and Include sends each runtime type to its own map. Extended data
 * and snapshots go through converter methods instead of member conventions.
 */
using System;
using AutoMapper;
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
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

public partial class FaultProfile : Profile
{
    /// <summary>
    /// All registration happens in this constructor. AutoMapper reads the maps when the
    /// configuration that loads this profile is built, so each Include target only has to be
    /// registered somewhere in this constructor, not before the Include that names it.
    /// </summary>
    public FaultProfile()
    {
        // Progress reports carry only a percentage (a count report holds counts, not faults), so
        // Cancelled is false and errors reach the caller through the handler's error path.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultCountRequestProgress, ITea2PlusFaultCountResponse, Tea2PlusFaultCountResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Faults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // A finished result is the list itself, so progress is 100. Keep this path distinct from
        // the progress map above.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultCountResults, ITea2PlusFaultCountResponse, Tea2PlusFaultCountResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Faults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // A clearing report with ProgressPercentage 40 yields a Tea2Plus response with Progress 40
        // and no Result, because results exist only once the run has finished.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultClearingProgress, ITea2PlusFaultClearingResponse, Tea2PlusFaultClearingResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Result, opt => opt.Ignore());

        // This is the Tea2 counterpart of the map above. A progress report holds no clearing
        // results yet.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultClearingProgress, ITea2FaultClearingResponse, Tea2FaultClearingResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Result, opt => opt.Ignore());

        // A finished clearing run is the list of clearing results itself, mapped through the
        // clearing-result includes.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultClearingResults, ITea2PlusFaultClearingResponse, Tea2PlusFaultClearingResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Result, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Result takes the result collection itself. Each element goes through the
        // IFaultClearingResult map below, which picks the Tea2 clearing-result map when an
        // element's runtime type is Torronix.ApciPlus.Tea2.FaultClearingResult.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultClearingResults, ITea2FaultClearingResponse, Tea2FaultClearingResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Result, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // These three maps configure no members, so AutoMapper's default conventions apply. They
        // are used when nested values of these types turn up, such as DtcStatusByte and Status on
        // a Tea2Plus fault.
        CreateMap<Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DtcFormat, ElvaRo.ApciPlusWrapper.Domain.DtcFormat>();
        CreateMap<Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DtcStatusByte, Domain.DtcStatusByte>();
        CreateMap<Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Status, Domain.Status>();

        // Progress reports carry the faults read so far.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultRequestProgress, ITea2PlusFaultResponse, Tea2PlusFaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src.Faults))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Faults is mapped from the result collection itself. Each element is resolved through the
        // IFault map that follows, so a mixed list of Tea2 and Tea2Plus faults gets the matching
        // domain type for each entry.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultResults, ITea2PlusFaultResponse, Tea2PlusFaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // The base map decides by runtime type. A Tea2PlusFault becomes a domain Tea2PlusFault and
        // a Tea2 Fault becomes a domain Fault. Any other IFault implementation gets only this base
        // map's conventions.
        CreateMap<Torronix.ApciPlus.Architecture.Entities.IFault, ElvaRo.ApciPlusWrapper.Domain.IFault>()
            .Include<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFault, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFault>()
            .Include<Torronix.ApciPlus.Tea2.Fault, ElvaRo.ApciPlusWrapper.Domain.IFault>();

        // Id is mapped whole and also split into NodeId and Dtc.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFault, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFault, ElvaRo.ApciPlusWrapper.Domain.Tea2PlusFault>()
            .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.Id))
            .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.Id.NodeId))
            .ForMember(dest => dest.Dtc, opt => opt.MapFrom(src => src.Id.Dtc))
            .ForMember(dest => dest.DtcStatusByte, opt => opt.MapFrom(src => src.DtcStatusByte))
            .ForMember(dest => dest.Status, opt => opt.MapFrom(src => src.Status))
            .ForMember(dest => dest.DtcStatusByteCaptions, opt => opt.MapFrom(src => src.DtcStatusByteCaptions))
            .ForMember(dest => dest.ExtendedDatas, opt => opt.MapFrom(src => src.ExtendedDatas))
            .ForMember(dest => dest.Snapshot, opt => opt.MapFrom(src => src.Snapshots));

        // The whole id is kept as FaultId, and its type and node are also copied flat, with the
        // raw fault code the library builds from the fault.
        this.CreateMap<Torronix.ApciPlus.Tea2.Fault, ElvaRo.ApciPlusWrapper.Domain.IFault, ElvaRo.ApciPlusWrapper.Domain.Fault>()
            .ForMember(dest => dest.FaultId, opt => opt.MapFrom(src => src.FaultId))
            .ForMember(dest => dest.FaultType, opt => opt.MapFrom(src => src.FaultId.FaultType))
            .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.FaultId.NodeId))
            .ForMember(dest => dest.FaultCode, opt => opt.MapFrom(src => src.FaultCode));

        // No members are configured, so the fault code is copied by matching member names onto the
        // domain FaultCode. The Tea2 fault map above uses this map for its FaultCode member.
        this.CreateMap<Torronix.ApciPlus.ApciWrapper.Apci.FaultCode, ElvaRo.ApciPlusWrapper.Domain.IFaultCode, ElvaRo.ApciPlusWrapper.Domain.FaultCode>();

        // This works like the fault Include: the runtime type of the library id picks the Tea2 or
        // Tea2Plus id map. It is reached through FaultId on Tea2 faults and Id on Tea2Plus faults.
        CreateMap<Torronix.ApciPlus.Architecture.Entities.IFaultId, ElvaRo.ApciPlusWrapper.Domain.IFaultId>()
            .Include<Torronix.ApciPlus.Tea2.FaultId, ElvaRo.ApciPlusWrapper.Domain.FaultId>()
            .Include<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFaultId, ElvaRo.ApciPlusWrapper.Domain.Tea2PlusFaultId>();

        // This uses the two-type form with the concrete FaultId as the destination, and it names
        // the same destination that the Include above points to.
        CreateMap<Torronix.ApciPlus.Tea2.FaultId, ElvaRo.ApciPlusWrapper.Domain.FaultId>()
            .ForMember(dest => dest.FaultType, opt => opt.MapFrom(src => src.FaultType))
            .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeId));

        // Vehicle clearing progress has the same shape as the single-ECU clearing progress. Result
        // stays unset until the finished run arrives through the next map.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.VehicleFaultClearingProgress, ITea2PlusVehicleFaultClearingResponse, Tea2PlusVehicleFaultClearingResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Result, opt => opt.Ignore());

        // The source is the same IFaultClearingResults collection used for plain clearing, so the
        // destination type alone decides that this map is chosen. Elements that are
        // VehicleFaultClearingResult reach the vehicle clearing-result map through the Include on
        // IFaultClearingResult.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultClearingResults, ITea2PlusVehicleFaultClearingResponse, Tea2PlusVehicleFaultClearingResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Result, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // FaultRequestProgress has four progress maps in this profile (Tea2Plus fault, Tea2Plus
        // vehicle, Tea2 vehicle and Tea2 fault), and the caller's requested destination type picks
        // one. Faults carries the entries read so far.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultRequestProgress, ITea2PlusVehicleFaultResponse, Tea2PlusVehicleFaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src.Faults));

        // Progress is fixed at 100 whatever the collection holds, so an empty result list still
        // reports a finished run with no faults.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultResults, ITea2PlusVehicleFaultResponse, Tea2PlusVehicleFaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src));

        // This is the Tea2 vehicle variant. Faults read so far still pass through the polymorphic
        // IFault map, so entries keep their runtime-specific domain type.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultRequestProgress, ITea2VehicleFaultResponse, Tea2VehicleFaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src.Faults));

        // The finished Tea2 vehicle read maps the collection itself into Faults, the same way as
        // the Tea2Plus vehicle result map above.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultResults, ITea2VehicleFaultResponse, Tea2VehicleFaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src));

        // Both cause and symptom lists map element by element through the IRootCause and ISymptom
        // maps right below, and the vehicle-mode flag is copied as is.
        this.CreateMap<Torronix.ApciPlus.Architecture.IDtcImplementationInfo, ElvaRo.ApciPlusWrapper.Domain.IDtcImplementationInfo, ElvaRo.ApciPlusWrapper.Domain.DtcImplementationInfo>()
            .ForMember(dest => dest.PossibleRootCauses, opt => opt.MapFrom(src => src.PossibleRootCauses))
            .ForMember(dest => dest.ObservableSymptoms, opt => opt.MapFrom(src => src.ObservableSymptoms))
            .ForMember(dest => dest.VehicleModeSpecificDtc, opt => opt.MapFrom(src => src.VehicleModeSpecificDtc));

        // These are plain convention maps that the lists in DtcImplementationInfo need, since
        // without them AutoMapper has no map for the list elements.
        this.CreateMap<Torronix.ApciPlus.Architecture.IRootCause, ElvaRo.ApciPlusWrapper.Domain.IRootCause, ElvaRo.ApciPlusWrapper.Domain.RootCause>();
        this.CreateMap<Torronix.ApciPlus.Architecture.ISymptom, ElvaRo.ApciPlusWrapper.Domain.ISymptom, ElvaRo.ApciPlusWrapper.Domain.Symptom>();

        // Failure component data is copied by member-name conventions only.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.FailureComponentData, ElvaRo.ApciPlusWrapper.Domain.IFailureComponentData, ElvaRo.ApciPlusWrapper.Domain.FailureComponentData>();

        // This is the DTC map used when a Tea2PlusFaultId's Dtc, or a fault's Dtc, is mapped.
        this.CreateMap<Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.Dtc, ElvaRo.ApciPlusWrapper.Domain.IDtc, ElvaRo.ApciPlusWrapper.Domain.Dtc>();

        // InterpretedValue and RecordNumber are named explicitly. RecordNumber then goes through
        // the ExtendedDataRecordNumber map further down.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ExtendedData, ElvaRo.ApciPlusWrapper.Domain.IExtendedData, ElvaRo.ApciPlusWrapper.Domain.ExtendedData>()
            .ForMember(dest => dest.InterpretedValue, opt => opt.MapFrom(src => src.InterpretedValue))
            .ForMember(dest => dest.RecordNumber, opt => opt.MapFrom(src => src.RecordNumber));

        // ConvertUsing replaces member mapping for this pair completely. ConvertExtendedData gets
        // the source, any existing destination and the resolution context, so it can map nested
        // items with the same configuration.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ExtendedDatas, ElvaRo.ApciPlusWrapper.Domain.IExtendedDatas, ElvaRo.ApciPlusWrapper.Domain.ExtendedDatas>()
            .ConvertUsing((src, dest, context) => ConvertExtendedData(src, dest, context));

        // The record-number type is mapped by conventions. ExtendedData.RecordNumber depends on
        // it.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.ExtendedDataRecordNumber, Domain.ExtendedDataRecordNumber>();

        // The tag is fixed to DateTime rather than mapped from the source, and a null src.Value is
        // kept as a null inside the wrapper. A record holding no time becomes a PrimitiveValue
        // tagged DateTime with a null value.
        this.CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.IDateTimeRecord, ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IDateTimeRecord, ElvaRo.ApciPlusWrapper.Domain.ValueRecord.DateTimeRecord>()
            .ForMember(dest => dest.Value, opt => opt.MapFrom(src => new PrimitiveValue<DateTime?>(ElvaRo.ApciPlusWrapper.Domain.ValueRecord.PrimitiveDataType.DateTime, src.Value)));

        // This maps the library's data-type enum to the domain one. The date-time record above
        // does not use it, because it sets its tag directly.
        CreateMap<Torronix.ApciPlus.Architecture.ValueRecord.PrimitiveDataType, ElvaRo.ApciPlusWrapper.Domain.ValueRecord.PrimitiveDataType>();

        // The plural library Snapshots type becomes a single domain Tea2PlusSnapshot, which is the
        // Snapshot member of Tea2PlusFault. ConvertSnapshot does the whole conversion with the
        // resolution context, so no member conventions run here.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Snapshots, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusSnapshot, ElvaRo.ApciPlusWrapper.Domain.Tea2PlusSnapshot>()
            .ConvertUsing((src, dest, context) => ConvertSnapshot(src, dest, context));

        // ConvertSnapshot can reach this map through the context it receives.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.SnapshotRecordNumber, Domain.SnapshotRecordNumber>();
        
        // This is the Tea2 fault-read progress map. Like the Tea2Plus one, it passes the partial
        // fault list along instead of leaving Faults empty.
        this.CreateMap<Torronix.ApciPlus.Architecture.Commands.Fault.FaultRequestProgress, ITea2FaultResponse, Tea2FaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src.Faults))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // The finished Tea2 read maps the whole result collection into Faults, with Progress set
        // to 100.
        this.CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultResults, ITea2FaultResponse, Tea2FaultResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // NodeId and Dtc are mapped here for the standalone id object. The Tea2Plus fault map also
        // copies them flat from Id onto the fault itself.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusFaultId, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFaultId, ElvaRo.ApciPlusWrapper.Domain.Tea2PlusFaultId>()
            .ForMember(dest => dest.NodeId, opt => opt.MapFrom(src => src.NodeId))
            .ForMember(dest => dest.Dtc, opt => opt.MapFrom(src => src.Dtc));

        // Each clearing result dispatches on its runtime type. A Tea2 result keeps the base domain
        // interface, while a Tea2Plus result and a vehicle result get their richer domain types.
        CreateMap<Torronix.ApciPlus.Architecture.Results.IFaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.IFaultClearingResult>()
            .Include<Torronix.ApciPlus.Tea2.FaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.IFaultClearingResult>()
            .Include<Torronix.ApciPlus.Tea2Plus.Results.FaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFaultClearingResult>()
            .Include<Torronix.ApciPlus.Tea2Plus.Results.VehicleFaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusVehicleFaultClearingResult>();

        // Error is the only member named explicitly, and other members follow the default
        // conventions.
        this.CreateMap<Torronix.ApciPlus.Tea2.FaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.IFaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.FaultClearingResult>()
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));

        // NegativeResponses carries the per-request rejections together with the overall Error.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Results.FaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusFaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.Tea2PlusFaultClearingResult>()
            .ForMember(dest => dest.NegativeResponses, opt => opt.MapFrom(src => src.NegativeResponses))
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));

        // A vehicle clear keeps an error for each phase (first clear, reset, second clear) as well
        // as the overall Error, so a caller can tell which step failed.
        this.CreateMap<Torronix.ApciPlus.Tea2Plus.Results.VehicleFaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.ITea2PlusVehicleFaultClearingResult, ElvaRo.ApciPlusWrapper.Domain.Tea2PlusVehicleFaultClearingResult>()
            .ForMember(dest => dest.ErrorOnFirstClear, opt => opt.MapFrom(src => src.ErrorOnFirstClear))
            .ForMember(dest => dest.ErrorOnReset, opt => opt.MapFrom(src => src.ErrorOnReset))
            .ForMember(dest => dest.ErrorOnSecondClear, opt => opt.MapFrom(src => src.ErrorOnSecondClear))
            .ForMember(dest => dest.Error, opt => opt.MapFrom(src => src.Error));
    }
}

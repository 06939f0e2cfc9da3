using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ApciParameter = Torronix.ApciPlus.Architecture.Entities.IParameter;
using ApciParameterControlResult = Torronix.ApciPlus.Architecture.Results.IParameterControlResult;
using ApciParameterControlResults = Torronix.ApciPlus.Architecture.Results.IParameterControlResults;
using ApciParameterId = Torronix.ApciPlus.Architecture.Entities.IParameterId;
using ApciParameterMetadata = Torronix.ApciPlus.Architecture.ValueRecord.IParameterMetadata;
using ApciParameterResults = Torronix.ApciPlus.Architecture.Results.IParameterResults;
using ApciParameterUpdateResults = Torronix.ApciPlus.Architecture.Results.IParameterUpdateResults;
using ApciUpdateNode = Torronix.ApciPlus.Architecture.Results.IUpdateNode;
using ApciVehicleParameterUpdateResults = Torronix.ApciPlus.Architecture.Results.IVehicleParameterUpdateResults;
using MonitoringProgress = Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring.MonitoringProgress;
using MonitorSample = Torronix.ApciPlus.Architecture.Commands.ParameterMonitoring.MonitorSample;
using ApciParameterMonitoringResult = Torronix.ApciPlus.Architecture.Results.IParameterMonitoringResult;
using ParameterControlProgress = Torronix.ApciPlus.Architecture.Commands.ParameterControl.ParameterControlProgress;
using ParameterRequestProgress = Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterRequestProgress;
using ParameterUpdateProgress = Torronix.ApciPlus.Architecture.Commands.ParameterUpdate.ParameterUpdateProgress;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

/// <summary>
/// The maps that the converters of ParameterProfile serve: parameters, their ids and results, and
/// the parameter request, update and control progress and results onto their responses. A progress
/// report carries its percentage; a result ends the run, so its progress is 100. No map marks a
/// response cancelled; errors reach the response through the handler's error path.
/// </summary>
public partial class ParameterProfile
{
    public ParameterProfile()
    {
        // ConvertUsing hands the whole conversion to the given method, so these maps skip
        // AutoMapper's member-by-member mapping and configuration checks.
        CreateMap<ApciParameterMetadata, IParameter>().ConvertUsing(ConvertParameterMetadataToParameter);
        CreateMap<ApciParameterControlResults, ParameterControlResults>().ConvertUsing(ConvertParameterControlResults);
        CreateMap<IList<ApciParameterControlResult>, ParameterControlResults>().ConvertUsing(ConvertParameterControlResultListToParameterControlResults);
        CreateMap<Torronix.ApciPlus.Tea2.AddressParameter, AddressParameter>().ConvertUsing(ConvertAddressParameter);
        CreateMap<Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection, IReadOnlyList<DiagnosticObjectGroup>>().ConvertUsing(ConvertDiagnosticObjectGroupCollectionToDiagnosticObjectGroups);
        CreateMap<IList<ApciParameter>, ParameterResults>().ConvertUsing(ConvertParameterListParameterResults);
        CreateMap<ApciVehicleParameterUpdateResults, ParameterUpdateResults>().ConvertUsing(ConvertParameterVehicleParameterUpdateResultsToUpdateResults);
        CreateMap<IList<ApciUpdateNode>, ParameterUpdateResults>().ConvertUsing(ConvertUpdateNodeListParameterUpdateResults);
        CreateMap<ApciParameterId, IParameterId>().ConvertUsing(ConvertParameterId);
        // Ids keep only Code. Each map builds a new domain id, so no reference to the library id
        // survives.
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameterId, ITea2PlusParameterId>().ConvertUsing(src => new Tea2PlusParameterId { Code = src.Code });
        // As above: a new TEA2 id carrying only Code.
        CreateMap<Torronix.ApciPlus.Tea2.Tea2ParameterId, ITea2ParameterId>().ConvertUsing(src => new Tea2ParameterId { Code = src.Code });

        // A library parameter goes to the domain parameter of its own kind.
        CreateMap<ApciParameter, IParameter>().ConvertUsing((src, _, ctx) => src switch
        {
            null => null!,
            Torronix.ApciPlus.Tea2.AddressParameter address => ctx.Mapper.Map<AddressParameter>(address),
            Torronix.ApciPlus.Tea2.PidParameter pid => ctx.Mapper.Map<PidParameter>(pid),
            Torronix.ApciPlus.Tea2.PpidParameter ppid => ctx.Mapper.Map<PpidParameter>(ppid),
            Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter tea2Plus => ctx.Mapper.Map<Tea2PlusParameter>(tea2Plus),
            Torronix.ApciPlus.MixedArchitectures.MixedParameter mixed => ctx.Mapper.Map<MixedParameter>(mixed),
            _ => throw new ArgumentOutOfRangeException(nameof(src), $"{src.GetType().FullName} can NOT be converted.")
        });
        // These member-wise maps are reached through the switch above. Its arms are tested in
        // order, so a library subtype must be listed before its base. Any library type not listed
        // throws ArgumentOutOfRangeException.
        CreateMap<Torronix.ApciPlus.Tea2.PidParameter, PidParameter>();
        CreateMap<Torronix.ApciPlus.Tea2.PpidParameter, PpidParameter>();
        // The library object is kept in Wrapped, as for address parameters, so a parameter read here can be handed
        // back to the library (monitoring needs its definition and binding).
        CreateMap<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter, Tea2PlusParameter>()
            .AfterMap((src, dest) => dest.Wrapped = src);
        // A mixed parameter gets no Wrapped. A parameter read here of this kind cannot be handed
        // back to the library the way a TEA2+ one can.
        CreateMap<Torronix.ApciPlus.MixedArchitectures.MixedParameter, MixedParameter>();

        // Each parameter goes through the IParameter switch above, so a null element stays null in
        // the list. A node's Errors always starts empty; only the set-level Errors of update
        // results are mapped.
        CreateMap<ApciUpdateNode, IUpdateNode>().ConvertUsing((src, _, ctx) => new UpdateNode
        {
            Parameters = src.Parameters.Select(p => ctx.Mapper.Map<IParameter>(p)).ToList(),
            Errors = new List<ParameterException>(),
            EcuResets = src.EcuResets
        });
        // ToList copies the mapped errors into a new list. A result never shares the list produced
        // by the error map.
        CreateMap<ApciParameterResults, IParameterResults>().ConvertUsing((src, _, ctx) => new ParameterResults
        {
            Parameters = src.Select(p => ctx.Mapper.Map<IParameter>(p)).ToList(),
            ParameterContext = ctx.Mapper.Map<IParameterContext>(src.ParameterContext),
            Errors = ctx.Mapper.Map<IList<ParameterException>>(src.Errors).ToList()
        });
        // Each node goes through the IUpdateNode map above. Node errors are therefore empty, and
        // every error sits in this Errors.
        CreateMap<ApciParameterUpdateResults, IParameterUpdateResults>().ConvertUsing((src, _, ctx) => new ParameterUpdateResults
        {
            UpdateNodes = src.Select(n => ctx.Mapper.Map<IUpdateNode>(n)).ToList(),
            Errors = ctx.Mapper.Map<IList<ParameterException>>(src.Errors).ToList()
        });

        // Request progress already carries the parameters read so far. They are mapped through the
        // IList map to ParameterResults. Fingerprints and Error keep the response's defaults.
        this.CreateMap<ParameterRequestProgress, ITea2ParameterResponse, Tea2ParameterResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<ParameterResults>(src.Parameters)))
            .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // The final request result sets Progress to 100 whatever the last report said. Its
        // parameters, context and errors go through the IParameterResults map.
        this.CreateMap<ApciParameterResults, ITea2ParameterResponse, Tea2ParameterResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<IParameterResults>(src)))
            .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 request progress map, for the TEA2+ response.
        this.CreateMap<ParameterRequestProgress, ITea2PlusParameterResponse, Tea2PlusParameterResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<ParameterResults>(src.Parameters)))
            .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 request result map: Progress 100, full results.
        this.CreateMap<ApciParameterResults, ITea2PlusParameterResponse, Tea2PlusParameterResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<IParameterResults>(src)))
            .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Unlike request progress, an update progress report carries no partial results.
        // ParameterUpdateResults stays at the response's default until the final result.
        this.CreateMap<ParameterUpdateProgress, ITea2ParameterUpdateResponse, Tea2ParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Only the final update result fills ParameterUpdateResults, and its Progress is fixed at
        // 100.
        this.CreateMap<ApciParameterUpdateResults, ITea2ParameterUpdateResponse, Tea2ParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<IParameterUpdateResults>(src)))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 update progress map, for the TEA2+ response.
        this.CreateMap<ParameterUpdateProgress, ITea2PlusParameterUpdateResponse, Tea2PlusParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 update result map, for the TEA2+ response.
        this.CreateMap<ApciParameterUpdateResults, ITea2PlusParameterUpdateResponse, Tea2PlusParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<IParameterUpdateResults>(src)))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // Control progress carries no results. ParameterControlResults and Fingerprints stay at
        // their defaults until the final result.
        this.CreateMap<ParameterControlProgress, ITea2PlusParameterControlResponse, Tea2PlusParameterControlResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterControlResults, opt => opt.Ignore())
            .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // The final control result goes through the ApciParameterControlResults map; Fingerprints
        // is not filled on this path either.
        this.CreateMap<ApciParameterControlResults, ITea2PlusParameterControlResponse, Tea2PlusParameterControlResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterControlResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<ParameterControlResults>(src)))
            .ForMember(dest => dest.Fingerprints, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // A monitoring report carries the values that changed since the last one; the final result
        // is the history, which the responses do not carry.
        CreateMap<MonitorSample, IMonitoringValue>().ConvertUsing((src, _, ctx) => new MonitoringValue
        {
            Value = src.Value is null ? null : ctx.Mapper.Map<ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord>(src.Value),
            Error = src.Error is null ? null : ctx.Mapper.Map<ApciPlusWrapperException>(src.Error)
        });
        // Every key is mapped to a new domain parameter and cast to ITea2Parameter. A key of
        // another kind throws InvalidCastException. Two keys that map to equal parameters make
        // ToDictionary throw ArgumentException.
        this.CreateMap<MonitoringProgress, ITea2ParameterMonitoringResponse, Tea2ParameterMonitoringResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.MonitoringValues, opt => opt.MapFrom((src, _, _, ctx) => src.ChangedValues.ToDictionary(v => (ITea2Parameter)ctx.Mapper.Map<IParameter>(v.Key), v => ctx.Mapper.Map<IMonitoringValue>(v.Value))))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // The final result ends the run at 100. MonitoringValues keeps the response's default
        // rather than the last report's values.
        this.CreateMap<ApciParameterMonitoringResult, ITea2ParameterMonitoringResponse, Tea2ParameterMonitoringResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.MonitoringValues, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 monitoring progress map; the cast here is to ITea2PlusParameter, and
        // other kinds throw.
        this.CreateMap<MonitoringProgress, ITea2PlusParameterMonitoringResponse, Tea2PlusParameterMonitoringResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.MonitoringValues, opt => opt.MapFrom((src, _, _, ctx) => src.ChangedValues.ToDictionary(v => (ITea2PlusParameter)ctx.Mapper.Map<IParameter>(v.Key), v => ctx.Mapper.Map<IMonitoringValue>(v.Value))))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 final monitoring map: Progress 100, no values.
        this.CreateMap<ApciParameterMonitoringResult, ITea2PlusParameterMonitoringResponse, Tea2PlusParameterMonitoringResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.MonitoringValues, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
    }
}

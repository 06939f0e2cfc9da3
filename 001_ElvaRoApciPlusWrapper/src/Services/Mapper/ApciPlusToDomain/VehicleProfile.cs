using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehicleMode.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerStateControl.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateControl;
using Torronix.ApciPlus.Architecture.Commands.VehiclePowerStateRequest;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest;
using Torronix.ApciPlus.Tea2Plus.Results;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

/// <summary>
/// Maps the progress reports and results of the vehicle-wide commands (power state, power state
/// control, vehicle mode, vehicle parameter update) onto their responses. A progress report carries
/// its percentage; a result is the end of the run, so its progress is 100. No map marks a response
/// cancelled; errors reach the response through the handler's error path.
/// </summary>
public class VehicleProfile : Profile
{
    public VehicleProfile()
    {
        // Power state map used on its own. Whether AfterMap below uses it depends on the response
        // type, since AfterMap maps onto the response.
        this.CreateMap<Torronix.ApciPlus.Architecture.Entities.IVehiclePowerState, IVehiclePowerState, VehiclePowerState>();

        // The DSR values and the reason for a missing DSR are TEA2 (J1587) readings; a TEA2+ result
        // has none of them.
        this.CreateMap<VehiclePowerStateRequestProgress, ITea2VehiclePowerStateResponse, Tea2VehiclePowerStateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .AfterMap((src, dest, ctx) => ctx.Mapper.Map(src.VehiclePowerState, dest));
        // A result that is not the TEA2 VehiclePowerStateResult gets Dsr 0, DsrHasBeenDown 0 and
        // Reason null. Reason is also null when the TEA2 result has no Reason object. Progress is
        // fixed at 100 because a result ends the run.
        this.CreateMap<IVehiclePowerStateResult, Tea2VehiclePowerStateResponse>()
            .ForMember(dest => dest.VehiclePowerState, opt => opt.MapFrom(src => src.PowerState))
            .ForMember(dest => dest.ReadyToCommunicate, opt => opt.MapFrom(src => src.ReadyToCommunicate))
            .ForMember(dest => dest.Dsr, opt => opt.MapFrom(src => (src as Torronix.ApciPlus.Tea2.VehiclePowerStateResult) != null ? ((Torronix.ApciPlus.Tea2.VehiclePowerStateResult)src).Dsr : (byte)0))
            .ForMember(dest => dest.DsrHasBeenDown, opt => opt.MapFrom(src => (src as Torronix.ApciPlus.Tea2.VehiclePowerStateResult) != null ? ((Torronix.ApciPlus.Tea2.VehiclePowerStateResult)src).DsrHasBeenDown : (byte)0))
            .ForMember(dest => dest.Reason, opt => opt.MapFrom(src => (src as Torronix.ApciPlus.Tea2.VehiclePowerStateResult) != null && ((Torronix.ApciPlus.Tea2.VehiclePowerStateResult)src).Reason != null ? ((Torronix.ApciPlus.Tea2.VehiclePowerStateResult)src).Reason.ReasonText : null))
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // A request for the interface goes through the concrete map above. Every member is then
        // set the same way whichever type the caller names.
        this.CreateMap<IVehiclePowerStateResult, ITea2VehiclePowerStateResponse>()
            .ConvertUsing((src, _, ctx) => ctx.Mapper.Map<Tea2VehiclePowerStateResponse>(src));

        // Progress and Cancelled are set first; AfterMap then maps the reported power state onto
        // the same response. Anything that second map writes overrides the first pass.
        this.CreateMap<VehiclePowerStateRequestProgress, ITea2PlusVehiclePowerStateResponse, Tea2PlusVehiclePowerStateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore())
            .AfterMap((src, dest, ctx) => ctx.Mapper.Map(src.VehiclePowerState, dest));
        // Dsr, DsrHasBeenDown and Reason keep the response type's defaults, since a TEA2+ result
        // has no such readings.
        this.CreateMap<IVehiclePowerStateResult, Tea2PlusVehiclePowerStateResponse>()
            .ForMember(dest => dest.VehiclePowerState, opt => opt.MapFrom(src => src.PowerState))
            .ForMember(dest => dest.ReadyToCommunicate, opt => opt.MapFrom(src => src.ReadyToCommunicate))
            .ForMember(dest => dest.Dsr, opt => opt.Ignore())
            .ForMember(dest => dest.DsrHasBeenDown, opt => opt.Ignore())
            .ForMember(dest => dest.Reason, opt => opt.Ignore())
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // As for TEA2: an interface request goes through the concrete TEA2+ map.
        this.CreateMap<IVehiclePowerStateResult, ITea2PlusVehiclePowerStateResponse>()
            .ConvertUsing((src, _, ctx) => ctx.Mapper.Map<Tea2PlusVehiclePowerStateResponse>(src));

        // Count and TimingParameters stay at their defaults during progress, and no map here sets
        // Cancelled. TimingParameters is ignored in the result map as well, so it is never filled
        // here.
        this.CreateMap<VehiclePowerStateControlProgress, ITea2PlusVehiclePowerStateControlResponse, Tea2PlusVehiclePowerStateControlResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Count, opt => opt.Ignore())
            .ForMember(dest => dest.TimingParameters, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Count comes only from the final result, together with Progress 100.
        this.CreateMap<VehiclePowerStateControlResults, ITea2PlusVehiclePowerStateControlResponse, Tea2PlusVehiclePowerStateControlResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Count, opt => opt.MapFrom(src => src.Count))
            .ForMember(dest => dest.TimingParameters, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // No map fills the response's Results, so a vehicle mode response reports progress only.
        this.CreateMap<VehicleModeRequestProgress, ITea2PlusVehicleModeResponse, Tea2PlusVehicleModeResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Any IResults counts as the end of a vehicle mode run, so Progress is 100 and nothing
        // else is read from it.
        this.CreateMap<IResults, ITea2PlusVehicleModeResponse, Tea2PlusVehicleModeResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.Error, opt => opt.Ignore());

        // A vehicle parameter update answers with the parameter update responses; its results are
        // the updated parameters and their errors, as ParameterUpdateResults.
        this.CreateMap<VehicleParameterUpdateProgress, ITea2ParameterUpdateResponse, Tea2ParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Domain.ParameterUpdateResults resolves through ParameterProfile's map of
        // IVehicleParameterUpdateResults. Both profiles must therefore be registered on the same
        // configuration, or this map fails at run time.
        this.CreateMap<IVehicleParameterUpdateResults, ITea2ParameterUpdateResponse, Tea2ParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<Domain.ParameterUpdateResults>(src)))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 vehicle update progress map, for the TEA2+ response; no partial
        // results.
        this.CreateMap<VehicleParameterUpdateProgress, ITea2PlusParameterUpdateResponse, Tea2PlusParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(src => src.ProgressPercentage))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.Ignore())
            .ForMember(dest => dest.Error, opt => opt.Ignore());
        // Same as the TEA2 vehicle update result map, for the TEA2+ response.
        this.CreateMap<IVehicleParameterUpdateResults, ITea2PlusParameterUpdateResponse, Tea2PlusParameterUpdateResponse>()
            .ForMember(dest => dest.Progress, opt => opt.MapFrom(_ => 100))
            .ForMember(dest => dest.Cancelled, opt => opt.MapFrom(_ => false))
            .ForMember(dest => dest.ParameterUpdateResults, opt => opt.MapFrom((src, _, _, ctx) => ctx.Mapper.Map<Domain.ParameterUpdateResults>(src)))
            .ForMember(dest => dest.Error, opt => opt.Ignore());
    }
}

/*
 * Supplies the base reader with the ISO 15765 variant of the request: a Tea2Plus vehicle
 * power-state request on the given connection, whose responses the base actor maps and streams.
 */
using ElvaRo.ApciPlusWrapper.Commands.VehiclePowerState.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ReadProductPowerState;

internal class Iso15765BusProductPowerStateReaderActor : BusProductPowerStateReaderActorBase<ITea2PlusVehiclePowerStateResponse>
{
	public Iso15765BusProductPowerStateReaderActor(
		IApciPlusService apciPlusService,
		IMapperService mapperService,
		ILogService logService
	) : base(apciPlusService, mapperService, logService)
	{
	}

	#region Overrides of BusProductPowerStateReaderActorBase

	/// <inheritdoc/>
	protected override async Task<IObservable<ITea2PlusVehiclePowerStateResponse>> CreateVehiclePowerStateRequestObservable(IConnection connection, CancellationTokenSource cancellationTokenSource)
	{
		var decodeSwVersionsRequest = new Tea2PlusVehiclePowerStateRequest { Connection = connection };
		// The token belongs to the source the base class cancels when it receives a CancelMessage
		// while Busy.
		return await ApciPlusService.HandleAsync(decodeSwVersionsRequest, cancellationTokenSource.Token);
	}

	#endregion
}

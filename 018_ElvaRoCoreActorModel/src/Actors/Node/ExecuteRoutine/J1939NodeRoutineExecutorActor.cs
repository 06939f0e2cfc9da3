using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Bendix;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Node.ExecuteRoutine;
/// <summary>
/// J1939 executor; the base class handles the message flow, and this class only builds the request
/// and chooses whether to disconnect.
/// </summary>
internal class J1939NodeRoutineExecutorActor : NodeRoutineExecutorActorBase<IJ1939Node>
{
	public J1939NodeRoutineExecutorActor(IDataSourceFactory dataSourceFactory, IApciPlusService apciPlusService, IMapperService mapperService, ILogService logService) : base(dataSourceFactory, apciPlusService, mapperService, logService)
	{
	}

	/// <summary>
	/// Creates the execute routine observable.
	/// </summary>
	/// <param name="node">The node.</param>
	/// <param name="connection">The connection.</param>
	/// <param name="connectionInformation">The connection information.</param>
	/// <param name="productInformation">The product information.</param>
	/// <param name="partnerId">The partner identifier.</param>
	/// <param name="value">The value.</param>
	/// <param name="onVehicleTest">The on vehicle test.</param>
	/// <param name="routineCode">Routine code.</param>
	/// <param name="cancellationToken">The cancellation token.</param>
	/// <returns></returns>
	protected override async Task<IObservable<ITea2PlusOnVehicleTestRunResponse>> CreateExecuteRoutineObservable(IJ1939Node node, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IValue value, IOnVehicleTest onVehicleTest, string routineCode, CancellationToken cancellationToken)
	{
		// The brake-supplier request is addressed by the node's source address, with the routine
		// code as TestId; the value and on-vehicle test arguments are not used.
		BendixOnVehicleTestRunRequest request = new()
		{
			Connection = connection,
			FingerPrint = partnerId,
			PhysicalAddress = node.Id.SourceAddress,
			TestId = routineCode,
		};

		return await ApciPlusService.HandleAsync(request, cancellationToken);
	}

	/// <summary>
	/// Should disconnect.
	/// </summary>
	/// <returns>True.</returns>
	protected override bool ShouldDisconnect()
	{
		// Always true, so every J1939 routine run is followed by a disconnect wherever the base
		// class checks this.
		return true;
	}
}

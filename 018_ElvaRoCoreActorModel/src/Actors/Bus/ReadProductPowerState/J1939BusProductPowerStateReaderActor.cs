/*
 * Stores a log service and enters an Idle state that registers no message handlers.
 */
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ReadProductPowerState;

internal class J1939BusProductPowerStateReaderActor : ProdComActorBase
{
	private readonly ILogService logger;

	public J1939BusProductPowerStateReaderActor(
		ILogService logger
	)
	{
		ArgumentNullException.ThrowIfNull(logger);
		this.logger = logger;
		Become(Idle);
	}

	#region State Machine

	/// <summary>
	/// Empty, so the actor handles no message type.
	/// </summary>
	private void Idle()
	{
	}

	#endregion
}

using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateExecute;

/// <summary>
/// Represents a message that indicates that a vehicle update execute operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusVehicleUpdateExecuteMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusVehicleUpdateExecuteMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusVehicleUpdateExecuteCompletedMessage" /> class.
/// </remarks>
internal class SovdBusVehicleUpdateExecuteCompletedMessage(IProgress progress) : CompletedMessage(progress);

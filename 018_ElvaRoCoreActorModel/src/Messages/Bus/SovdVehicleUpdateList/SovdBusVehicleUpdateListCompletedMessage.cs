using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdateList;

/// <summary>
/// Represents a message that indicates that a vehicle update list operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusVehicleUpdateListMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusVehicleUpdateListMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusVehicleUpdateListCompletedMessage" /> class.
/// </remarks>
internal class SovdBusVehicleUpdateListCompletedMessage(IProgress progress) : CompletedMessage(progress);

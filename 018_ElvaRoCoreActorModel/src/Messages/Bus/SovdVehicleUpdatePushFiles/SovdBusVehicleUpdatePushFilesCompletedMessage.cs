using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleUpdatePushFiles;

/// <summary>
/// Represents a message that indicates that a vehicle update push files operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusVehicleUpdatePushFilesMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusVehicleUpdatePushFilesMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusVehicleUpdatePushFilesCompletedMessage" /> class.
/// </remarks>
internal class SovdBusVehicleUpdatePushFilesCompletedMessage(IProgress progress) : CompletedMessage(progress);

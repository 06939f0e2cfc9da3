using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SovdVehicleReport;

/// <summary>
/// Represents a message that indicates that a vehicle report operation has completed.  This is the final message sent to the Mid after handling a
/// <see cref="SovdBusVehicleReportMessage" />.  This should only be sent as a response to a
/// <see cref="SovdBusVehicleReportMessage" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="SovdBusVehicleReportCompletedMessage" /> class.
/// </remarks>
internal class SovdBusVehicleReportCompletedMessage(IProgress progress) : CompletedMessage(progress);

using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;

/// <summary>
/// Message that is sent on the Communication Node’s message bus to indicate progress or an error during a
/// <see cref="BusSetBroadcastMessage" />; this gives a specific actor (or set of actors within a single hosted node)
/// responsibility to respond to a <see cref="BusSetBroadcastMessage" />.  This should only be sent as a
/// response to a <see cref="BusSetBroadcastMessage" />
/// </summary>
/// <remarks>Creates a new instance of the <see cref="BusSetBroadcastProgressMessage" /> class.</remarks>
/// <param name="progress">Progress completed by the action on the node</param>
/// <param name="error">
/// The exception that was thrown and caught while trying to enable/disable broadcast on the communication
/// hardware
/// </param>
internal class BusSetBroadcastProgressMessage(IProgress progress, ExceptionBase? error = null) : ProgressMessageBase(
    progress, error);

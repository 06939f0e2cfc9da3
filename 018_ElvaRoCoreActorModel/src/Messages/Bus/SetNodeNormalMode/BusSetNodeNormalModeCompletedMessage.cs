using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Messages.Bus.SetNodeNormalMode;

/// <summary>
/// Represents a message that indicates that a SetNodeNormal operation has completed.  This is the final message sent to
/// the Mid after handling a <see cref="BusSetNodeNormalModeMessageBase{TNodeId, TNode, TConnectionInformation}" />.
/// This should only be sent as a response to a
/// <see cref="BusSetNodeNormalModeMessageBase{TNodeId, TNode, TConnectionInformation}" />.
/// </summary>
/// <param name="progress">Progress reported to the Mid</param>
/// <remarks>
/// Creates a new instance of the <see cref="BusSetNodeNormalModeCompletedMessage" /> class.
/// </remarks>
internal class BusSetNodeNormalModeCompletedMessage(IProgress progress) : CompletedMessage(progress);

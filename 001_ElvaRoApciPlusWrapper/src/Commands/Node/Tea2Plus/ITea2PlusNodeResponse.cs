using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;

/// <summary>
/// Binds node responses to the ITea2PlusNode type; adds no members.
/// </summary>
public interface ITea2PlusNodeResponse : INodeResponse<ITea2PlusNode>
{
}

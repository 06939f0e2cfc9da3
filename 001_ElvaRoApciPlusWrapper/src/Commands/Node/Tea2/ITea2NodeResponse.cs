using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2;

/// <summary>
/// Binds node responses to the ITea2Node type; adds no members.
/// </summary>
public interface ITea2NodeResponse : INodeResponse<ITea2Node>
{
}

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus;

/// <summary>
/// Adds no members; a node reset reports only progress, cancellation and error.
/// </summary>
public interface ITea2PlusResetNodeResponse : IProgressResponse
{
}

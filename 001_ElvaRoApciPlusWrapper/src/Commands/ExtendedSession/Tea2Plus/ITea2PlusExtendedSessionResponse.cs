namespace ElvaRo.ApciPlusWrapper.Commands.ExtendedSession.Tea2Plus;

/// <summary>
/// Adds no members of its own; extended session results carry only progress, cancellation and
/// error.
/// </summary>
public interface ITea2PlusExtendedSessionResponse : IProgressResponse
{
}

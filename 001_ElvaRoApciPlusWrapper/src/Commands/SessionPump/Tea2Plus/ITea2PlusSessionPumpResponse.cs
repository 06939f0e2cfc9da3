namespace ElvaRo.ApciPlusWrapper.Commands.SessionPump.Tea2Plus;

/// <summary>
/// Adds no members; the session pump reports only progress, cancellation and error.
/// </summary>
public interface ITea2PlusSessionPumpResponse : IProgressResponse
{
}

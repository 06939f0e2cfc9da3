namespace Torronix.ApciPlus.VocomII;

/// <summary>
/// Marks a Vocom II adapter; the handlers and tools give its second channel more time.
/// </summary>
public interface IVocom2
{
}

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Declares no members, so the interface requires none beyond default bodies.
/// </summary>
public class Tea2SoftwareDownloadResults : ITea2SoftwareDownloadResults
{
}

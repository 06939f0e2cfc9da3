namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Adds no members; it distinguishes RP1210 B settings from the base settings.
/// </summary>
public interface IRp1210BAdapterSettings : IRp1210AdapterSettings
{
}

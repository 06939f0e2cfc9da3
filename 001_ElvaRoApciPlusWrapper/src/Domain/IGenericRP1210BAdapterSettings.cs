namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Derives from the RP1210 B settings rather than the base RP1210 settings.
/// </summary>
public interface IGenericRP1210BAdapterSettings : IRp1210BAdapterSettings
{
}

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Derives from the base RP1210 settings, while the B variant uses IRp1210BAdapterSettings.
/// </summary>
public interface IGenericRP1210AAdapterSettings : IRp1210AdapterSettings
{
}

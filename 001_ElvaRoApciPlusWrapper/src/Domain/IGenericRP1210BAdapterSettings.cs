namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Generic RP1210-B adapter setup; the mappers tell it from the RP1210-A setup by this type.
/// </summary>
public interface IGenericRP1210BAdapterSettings : IRp1210AdapterSettings
{
}

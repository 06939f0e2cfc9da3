namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Generic RP1210-A adapter setup; the mappers tell it from the RP1210-B setup by this type.
/// </summary>
public interface IGenericRP1210AAdapterSettings : IRp1210AdapterSettings
{
}

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Adds no members; it is the adapter settings type for NIC adapters.
/// </summary>
public interface INicAdapterSettings : IAdapterSettings
{
}

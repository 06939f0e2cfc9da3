namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Adds no members; it marks legacy hardware within IHardwareComponents.
/// </summary>
public interface ILegacyHardwareComponents : IHardwareComponents
{
}

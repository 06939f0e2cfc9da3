/*
 * Fault severity levels; after NotApplicable (0), the rest are declared from most to least urgent.
 */
namespace Torronix.ApciPlus.Tea2Plus.Entities.Enums;

/// <summary>
/// SOVD Severity
/// </summary>
public enum SovdSeverity
{
    NotApplicable,
    StopVehicleSafelyAndTow,
    FixAsSoonAsPossible,
    FixWithin2Weeks,
    LowPriority
}

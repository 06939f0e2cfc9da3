/*
 * Vehicle power state codes; 15 means not available.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public enum VehiclePowerStateValue
{
    Unknown = 0,
    Off = 1,
    On = 2,
    NotAvailable = 15
}

/*
 * Vehicle mode codes: 0 to 6 are modes, while 14 and 15 mean error or not available.
 */
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public enum VehicleModeValue
{
    Hibernate = 0,
    Parked = 1,
    Living = 2,
    Accessory = 3,
    PreRunning = 4,
    Cranking = 5,
    Running = 6,
    Error = 14,
    NotAvailable = 15
}

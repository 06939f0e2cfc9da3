/*
 * Audience flags that can be combined, e.g. Development | Aftermarket = 5.
 */
using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

[Flags]
public enum AudienceFlags
{
    None = 0,
    Development = 1,
    Manufacturing = 2,
    Aftermarket = 4,
    LegislatedODB = 8
}

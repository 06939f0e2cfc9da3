/*
 * Flags for extra entity data; EntityStatus | PowerMode gives 3.
 */
using System;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

[Flags]
public enum EntityRequestProperty
{
    None = 0,
    EntityStatus = 1,
    PowerMode = 2,
}

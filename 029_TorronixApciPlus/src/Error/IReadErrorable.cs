/*
 * Returns, instead of throwing, the read error seen within a millisecond interval.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public interface IReadErrorable
    {
        Exception GetReadError(uint timeIntervalMs);
    }
}

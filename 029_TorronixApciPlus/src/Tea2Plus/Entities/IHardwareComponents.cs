/*
 * Hardware component data as raw message bytes, a string form and any exception.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public interface IHardwareComponents
{
    bool IsTea2Plus { get; }

    byte[] MessageData { get; }

    string ToString();

    Exception Exception { get; }
}

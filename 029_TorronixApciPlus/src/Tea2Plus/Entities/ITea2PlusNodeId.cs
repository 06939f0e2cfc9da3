/*
 * Cloneable node identifier with a 16-bit physical address, wide enough for values such as 0x0ef2.
 */
using Torronix.ApciPlus.Architecture.Entities;
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using System.Diagnostics.CodeAnalysis;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public interface ITea2PlusNodeId : INodeId, ICloneable
{
    ushort PhysicalAddress { get; }
}

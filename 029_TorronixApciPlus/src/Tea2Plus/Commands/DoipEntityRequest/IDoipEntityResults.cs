/*
 * Countable, indexed results of a DoIP entity request that enumerate as entities; GetDoipVehicles
 * gives a vehicle-level view of the same results.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.DoIP;
using Torronix.ApciPlus.DoIP.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

public interface IDoipEntityResults : IEnumerable<IDoipEntity>
{
    int Count { get; }

    IDoipEntity this[int index] { get; }

    IEnumerable<IDoipVehicle> GetDoipVehicles();
}

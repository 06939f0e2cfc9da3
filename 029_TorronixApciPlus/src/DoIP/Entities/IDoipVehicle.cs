/*
 * Vehicle view that indexes and enumerates its DoIP entities, with VIN, Gid and a non-nullable
 * Synchronized flag.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Entities
{
    public interface IDoipVehicle : IIndexable<IDoipEntity>, IEnumerable<IDoipEntity>
    {
        string Vin { get; }

        Gid Gid { get; }

        bool Synchronized { get; }
    }
}

/*
 * Groups the DoIP entities that answered for one vehicle. Vin and Gid are worked out again on each
 * access and return a value only when every entity agrees on a non-null one, otherwise null.
 * Synchronized is true only when each entity reports a sync status of 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Entities;

/// <summary>
/// A collection of DoipEntities that identified a vehicle.
/// </summary>
internal class DoipVehicle : IDoipVehicle
{
    /// <summary>
    /// Filled by ToList, so later changes to the source collection do not reach this list.
    /// </summary>
    private List<IDoipEntity> list;
    public DoipVehicle(IEnumerable<IDoipEntity> collection)
    {
        this.list = collection.ToList();
    }

    public DoipVehicle(IDoipEntity doipEntity)
    {
        this.list = new List<IDoipEntity>() { doipEntity };
    }

    public string Vin
    {
        get
        {
            if (this.list.Count == 0)
            {
                return null;
            }

            // With one entity, its Vin is returned as is, even when it is null.
            if (this.list.Count == 1)
            {
                return this.list.First().Vin;
            }

            return IfAllVinAreSame();
        }
    }

    /// <summary>
    /// For example, three entities that all report the same VIN return that VIN, while one null or
    /// differing VIN among them makes the result null.
    /// </summary>
    string IfAllVinAreSame()
    {
        var vin = this.list.First().Vin;
        var ifAllAreSame =
            vin != null &&
            this.list.All(de => de.Vin != null && de.Vin.Equals(vin));

        if (ifAllAreSame)
        {
            return vin;
        }
        return null;
    }

    public Gid Gid
    {
        get
        {
            if (this.list.Count == 0)
            {
                return null;
            }

            if (this.list.Count == 1)
            {
                return this.list.First().Gid;
            }

            return IfAllGidsAreSame();

        }
    }

    /// <summary>
    /// Uses the same rule as IfAllVinAreSame, comparing with Gid.Equals.
    /// </summary>
    Gid IfAllGidsAreSame()
    {
        var gid = this.list.First().Gid;
        var ifAllAreSame =
            gid != null &&
            this.list.All(de => de.Gid != null && de.Gid.Equals(gid));

        if (ifAllAreSame)
        {
            return gid;
        }
        return null;
    }

    public bool Synchronized
    {
        get
        {
            // An empty list gives true, because All holds for no elements; a null sync status
            // makes the result false.
            return this.list.All(de => de.Synchronized.HasValue && de.Synchronized.Value == 0);

        }
    }

    public IEnumerator<IDoipEntity> GetEnumerator()
    {
        return this.list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public IDoipEntity this[int index] => this.list[index];

    public int Count => this.list.Count;

    /// <summary>
    /// Adding an entity can change the Vin, Gid and Synchronized results on their next read.
    /// </summary>
    public void Add(IDoipEntity doipEntity)
    {
        this.list.Add(doipEntity);
    }
}

/*
 * A collection of on-vehicle tests, keyed by the code of each item's test Id.
 */
using System.Collections.ObjectModel;

namespace Torronix.ApciPlus.Architecture.Entities;

public class TestDictionary : KeyedCollection<string, IOnVehicleTest>
{
    protected override string GetKeyForItem(IOnVehicleTest item)
    {
        return item.Test.Id.Code;
    }
}

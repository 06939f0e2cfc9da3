/*
 * Read-only collection of snapshots that can be cloned, indexed by record number or position, with
 * Contains for either a key or an item.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public interface ISnapshots : ICloneable, IEnumerable<ISnapshot>
{
    bool Equals(object obj);

    bool Equals(ISnapshots other);

    int GetHashCode();

    bool Contains(SnapshotRecordNumber key);

    int Count { get; }

    ISnapshot this[SnapshotRecordNumber key] { get; }

    bool Contains(ISnapshot item);

    ISnapshot this[int index] { get; }
}

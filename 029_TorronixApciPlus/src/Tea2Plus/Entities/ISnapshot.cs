/*
 * One snapshot record: parameters reached by position or by parameter id, a list of errors, the
 * record number, a flag telling whether it holds a value, and Add for more parameters. It can be
 * cloned and enumerated.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public interface ISnapshot : ICloneable, IEnumerable<IParameterEx>
{
    List<Exception> Errors { get; }

    IParameterEx this[int index] { get; }

    IParameterEx this[Tea2PlusParameterId parameterId] { get; }

    bool Equals(object obj);

    bool Equals(Snapshot other);

    int GetHashCode();

    SnapshotRecordNumber RecordNumber { get; }

    bool HasValue { get; }

    int Count { get; }

    void Add(IParameterEx parameter);
}

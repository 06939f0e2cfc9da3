/*
 * Struct record whose members can be reached by name through Members or the string indexer, by
 * position through the int indexer, or by enumeration.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Represents a structure record.
    /// </summary>
    public interface IStructRecord
        : IValueRecord, IEnumerable<IStructMemberRecord>
    {
        IDictionary<string, IStructMemberRecord> Members { get; }
        IStructMemberRecord this[string name] { get; }
        IStructMemberRecord this[int index] { get; }
        int Count { get; }
    }
}

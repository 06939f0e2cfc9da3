/*
 * Non-leaf matrix level whose elements are themselves matrix records, reachable by index, through
 * Element or by enumeration.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IMatrixDimensionRecord
        : IMatrixRecord, IEnumerable<IMatrixRecord>
    {
        IMatrixRecord ElementType { get; }

        IMatrixRecord this[int index] { get; }
        IMatrixRecord Element(int index);
    }
}

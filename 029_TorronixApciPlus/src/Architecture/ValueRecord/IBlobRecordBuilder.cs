/*
 * Builder contract for blob records that exposes the blob size to set.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IBlobRecordBuilder
        : IValueRecordBuilder
    {
        int Size { get; set; }
    }
}

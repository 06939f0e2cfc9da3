/*
 * Base builder for primitive records, exposing the data type to set.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IPrimitiveRecordBuilder
        : IValueRecordBuilder
    {
        PrimitiveDataType DataType { get; set; }
    }
}

/*
 * Builder for string records that sets the data size and an input validation string.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IStringRecordBuilder
        : IPrimitiveRecordBuilder
    {
        int DataSize { get; set; }
        string InputValidation { get; set; }
    }
}

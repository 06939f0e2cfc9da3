/*
 * Base of all record builders; exposes the record being built.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal interface IValueRecordBuilder
    {
        IValueRecord Record { get; }
    }
}

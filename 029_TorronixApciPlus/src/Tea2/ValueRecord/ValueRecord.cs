/*
 * Internal value record contract that links each record to its parameter.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

interface ValueRecord : IValueRecord
{
    Tea2Parameter Parameter { get; set; }
}

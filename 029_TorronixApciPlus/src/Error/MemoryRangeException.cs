/*
 * Reports a problem with a memory range by appending the range's address and size to the caller's
 * text, as "<text> MemoryRange: Address <a>. Size <n> byte(s)." The range itself is kept in Range.
 */
using System;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Error
{
    public class MemoryRangeException : Exception
    {
        public MemoryRangeException(Tea2PlusMemoryRange range, string message) : base(CreateMessage(range, message))
        {
            Range = range;
        }

        public Tea2PlusMemoryRange Range { get; private set; }

        private static string CreateMessage(Tea2PlusMemoryRange range, string message)
        {
            return string.Format("{0} MemoryRange: Address {1}. Size {2} byte(s).", message, range.MemoryAddress, range.Size);
        }
    }
}

/*
 * Reports an invalid date format with caller-supplied text and an optional inner exception.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class InvalidDateFormatException : Exception
    {
        public InvalidDateFormatException(string text) : base(text) { }
        public InvalidDateFormatException(string text, Exception inner) : base(text, inner) { }
    }
}

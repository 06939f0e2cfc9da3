/*
 * Reports an invalid node response with caller-supplied text and an optional inner exception.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class InvalidNodeResponseException : Exception
    {
        public InvalidNodeResponseException(string text) : base(text) { }
        public InvalidNodeResponseException(string text, Exception inner) : base(text, inner) { }
    }
}

/*
 * Reports an invalid CAN id pattern with caller-supplied text and an optional inner exception.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class InvalidCanIdPatternException : Exception
    {
        public InvalidCanIdPatternException(string text) : base(text) { }
        public InvalidCanIdPatternException(string text, Exception inner) : base(text, inner) { }
    }
}

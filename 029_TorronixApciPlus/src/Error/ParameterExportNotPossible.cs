/*
 * Signals that a parameter export cannot be done, with caller-supplied text.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public class ParameterExportNotPossible : Exception
    {
        public ParameterExportNotPossible(string message)
            : base(message) { }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// Errors of the steps run before a node is programmed; they are collected rather than
    /// stopping the sequence.
    /// </summary>
    public class PreProgrammingResult
    {
        public PreProgrammingResult(IEnumerable<Exception> errors)
        {
            Errors = errors.ToList();
        }

        public IList<Exception> Errors { get; }
    }
}

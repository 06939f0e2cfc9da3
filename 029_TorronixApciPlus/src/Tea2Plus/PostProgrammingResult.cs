using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// Errors of the steps run after a node is programmed; they are collected rather than
    /// stopping the sequence.
    /// </summary>
    public class PostProgrammingResult
    {
        public PostProgrammingResult(IEnumerable<Exception> errors)
        {
            Errors = errors.ToList();
        }

        public IList<Exception> Errors { get; }
    }
}

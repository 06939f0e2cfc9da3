using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The same extended data record number was asked for more than once.
    /// </summary>
    public class DuplicateExtendedDataRecordNumberException : Exception
    {
        internal DuplicateExtendedDataRecordNumberException(IEnumerable<ExtendedDataRecordNumber> recordNumbers)
            : base(string.Format("Extended data record numbers given more than once: {0}.", string.Join(", ", recordNumbers)))
        {
            RecordNumbers = recordNumbers;
        }

        public IEnumerable<ExtendedDataRecordNumber> RecordNumbers { get; private set; }
    }
}

/*
 * Walks an IAxisRecord by index, returning each scalar record that the record's indexer gives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal class AxisRecordEnumerator : IEnumerator<IScalarRecord>
    {
        private int index;
        private IAxisRecord record;

        public AxisRecordEnumerator(IAxisRecord record)
        {
            this.record = record;
            // Index -1 means positioned before the first element; Reset restores this value.
            this.index = -1;
        }

        public IScalarRecord Current
        {
            get
            {
                if (index == -1 || index >= record.Size)
                    throw new InvalidOperationException("Index out of range!");

                return record[index];
            }
        }

        public void Dispose()
        {
            record = null;
        }

        object IEnumerator.Current => Current;

        public bool MoveNext()
        {
            // Returns false once index reaches Size, for example on the third call when Size is 2;
            // Current checks the same bound and throws outside 0 to Size-1.
            return (++index < record.Size);
        }

        public void Reset()
        {
            index = -1;
        }
    }
}

/*
 * Steps through an IArrayRecord by index, handing out each element through the record's indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal class ArrayRecordEnumerator : IEnumerator<IValueRecord>
    {
        private int index;
        private IArrayRecord record;

        public ArrayRecordEnumerator(IArrayRecord record)
        {
            this.record = record;
            // Starts before the first element, so Current throws until MoveNext has been called
            // once.
            this.index = -1;
        }

        public IValueRecord Current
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
            // Pre-increments, so with Size 3 the calls return true for indexes 0, 1 and 2 and
            // false once index reaches 3; later calls keep raising the index, and Current then
            // throws.
            return (++index < record.Size);
        }

        public void Reset()
        {
            index = -1;
        }
    }
}

/*
 * Two enumerators walk the elements of a matrix dimension record and of a matrix dimension leaf
 * record by index. Both follow one pattern: index starts at -1, MoveNext pre-increments and
 * compares with Size, Reset goes back to -1, and Current casts each element from the record's
 * indexer to the requested ElementType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    internal class MatrixDimensionRecordEnumerator<ElementType> : IEnumerator<ElementType> where ElementType : IValueRecord
    {
        private int index;
        private IMatrixDimensionRecord record;

        public MatrixDimensionRecordEnumerator(IMatrixDimensionRecord record)
        {
            this.record = record;
            this.index = -1;
        }

        public ElementType Current
        {
            get
            {
                if (index == -1 || index >= record.Size)
                    throw new InvalidOperationException("Index out of range!");

                // The cast is checked only at run time; an element that isn't an ElementType
                // raises InvalidCastException here, when Current is read, not in MoveNext.
                return (ElementType)record[index];
            }
        }

        public void Dispose()
        {
            record = null;
        }

        object IEnumerator.Current => Current;

        public bool MoveNext()
        {
            // With Size 0 the first call moves index to 0 and returns false, so the enumeration
            // yields nothing.
            return (++index < record.Size);
        }

        public void Reset()
        {
            index = -1;
        }
    }

    internal class MatrixDimensionLeafRecordEnumerator<ElementType> : IEnumerator<ElementType> where ElementType : IValueRecord
    {
        private int index;
        private IMatrixDimensionLeafRecord record;

        public MatrixDimensionLeafRecordEnumerator(IMatrixDimensionLeafRecord record)
        {
            this.record = record;
            this.index = -1;
        }

        public ElementType Current
        {
            get
            {
                if (index == -1 || index >= record.Size)
                    throw new InvalidOperationException("Index out of range!");

                // Same cast as the non-leaf enumerator; the leaf record's elements must also be
                // ElementType instances.
                return (ElementType)record[index];
            }
        }

        public void Dispose()
        {
            record = null;
        }

        object IEnumerator.Current => Current;

        public bool MoveNext()
        {
            return (++index < record.Size);
        }

        public void Reset()
        {
            index = -1;
        }
    }
}

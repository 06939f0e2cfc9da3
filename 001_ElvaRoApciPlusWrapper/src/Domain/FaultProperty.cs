/*
 * Power-of-two flags that choose fault properties and combine by bitwise OR; for example, Status |
 * ExtendedData is 68.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    [Flags]
    public enum FaultProperty
    {
        Doid = 1,
        DoidTranslatedTexts = 2,
        Status = 4,
        StatusByteTranslatedTexts = 8,
        SnapshotData = 16,
        SnapshotDataTranslatedTexts = 32,
        ExtendedData = 64,
        SnapshotIdentification = 128,
        FailureTypeByteTranslatedTexts = 256
    }
}

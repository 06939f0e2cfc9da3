/*
 * One extended data record: its record number, its bytes, the interpreted value and an Error.
 */
using System;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IExtendedData
    {
        IValueRecord InterpretedValue { get; }
        Exception Error { get; }
        ExtendedDataRecordNumber RecordNumber { get; }
        byte[] Data { get; }
    }
}

/*
 * One extended data record: its record number, raw bytes, interpreted value record, and an Error
 * slot.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ExtendedData : IExtendedData
    {
        public ElvaRo.ApciPlusWrapper.Domain.ValueRecord.IValueRecord InterpretedValue { get; set; }
        public Exception Error { get; set; }
        public ExtendedDataRecordNumber RecordNumber { get; set; }
        public byte[] Data { get; set; }
    }
}

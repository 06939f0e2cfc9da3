namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class StringRecord : IStringRecord
    {
        /// <summary>
        /// MaxBytes counts bytes, not characters; neither it nor InputValidation is enforced here.
        /// </summary>
        public int MaxBytes { get; set; }
        public string InputValidation { get; set; }
        public PrimitiveDataType PrimitiveDataType { get; set; }
        public PrimitiveRecordType PrimitiveRecordType { get; set; }
        public IPrimitiveValue Value { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class EnumRecord : IEnumRecord
    {
        public string Caption { get; set; }
        public string Identifier { get; set; }
        /// <summary>
        /// There are two lookups, one per direction, and nothing here keeps them consistent, so
        /// update both together.
        /// </summary>
        public IDictionary<IPrimitiveValue, IIdentifierAndCaption> EnumIdentifierAndCaptions { get; set; }
        public IDictionary<string, IPrimitiveValue> EnumValuesByIdentifier { get; set; }
        public ITextPropertyValue Name { get; set; }
        public PrimitiveDataType PrimitiveDataType { get; set; }
        public PrimitiveRecordType PrimitiveRecordType { get; set; }
        public IPrimitiveValue Value { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class ScalarRecord : IScalarRecord
    {
        /// <summary>
        /// Converts between internal and physical values through its two formulas.
        /// </summary>
        public ICompuMethod CompuMethod { get; set; }
        public IUnit Unit { get; set; }
        /// <summary>
        /// Min, max and Value are independent; this class does not check that Value lies between
        /// them.
        /// </summary>
        public IPrimitiveValue MinValue { get; set; }
        public IPrimitiveValue MaxValue { get; set; }
        public int NumberOfDecimals { get; set; }
        public PrimitiveDataType PrimitiveDataType { get; set; }
        public PrimitiveRecordType PrimitiveRecordType { get; set; }
        public IPrimitiveValue Value { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

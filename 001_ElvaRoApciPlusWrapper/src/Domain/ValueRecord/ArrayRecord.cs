namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class ArrayRecord : IArrayRecord
    {
        /// <summary>
        /// Nothing here ties Size to the Members count, or Size to DataSize.
        /// </summary>
        public int Size { get; set; }
        public IReadOnlyList<IValueRecord> Members { get; set; }
        public string AxisParameterCode { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

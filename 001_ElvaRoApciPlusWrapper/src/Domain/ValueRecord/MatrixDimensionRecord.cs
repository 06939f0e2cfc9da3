namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class MatrixDimensionRecord : IMatrixDimensionRecord
    {
        public IMatrixRecord ElementType { get; set; }
        public IReadOnlyList<IMatrixRecord> Members { get; set; }
        public string AxisParameterCode { get; set; }
        public int NumberOfDimensions { get; set; }
        /// <summary>
        /// Always false; the members are further matrix records, with leaves returning true.
        /// </summary>
        public bool IsLeaf => false;
        public int Size { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class MatrixDimensionLeafRecord : IMatrixDimensionLeafRecord
    {
        public IScalarRecord ElementType { get; set; }
        public IReadOnlyList<IScalarRecord> Members { get; set; }
        public string AxisParameterCode { get; set; }
        public int NumberOfDimensions { get; set; }
        /// <summary>
        /// Always true; leaves hold scalars, while MatrixDimensionRecord nests matrices and returns
        /// false.
        /// </summary>
        public bool IsLeaf => true;
        public int Size { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

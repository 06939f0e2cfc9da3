namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class AxisRecord : IAxisRecord
    {
        /// <summary>
        /// ElementType describes each member; Size is not checked against the Members count.
        /// </summary>
        public IScalarRecord ElementType { get; set; }
        public int Size { get; set; }
        public IReadOnlyList<IScalarRecord> Members { get; set; }
        public AxisType Axis { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

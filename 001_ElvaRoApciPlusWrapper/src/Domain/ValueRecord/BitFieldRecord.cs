namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class BitFieldRecord : IBitFieldRecord
    {
        public IReadOnlyDictionary<string, IBitFieldMemberRecord> Members { get; set; }
        /// <summary>
        /// Raw bits are held as a ulong, so a field holds at most 64 bits.
        /// </summary>
        public ulong BitField { get; set; }
        public int Size { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

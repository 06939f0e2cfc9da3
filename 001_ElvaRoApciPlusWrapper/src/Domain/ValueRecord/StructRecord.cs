namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    /// <summary>
    /// Members is keyed by member name; Count and DataSize are set on their own and are not derived
    /// from Members.
    /// </summary>
    public class StructRecord : IStructRecord
    {
        public IReadOnlyDictionary<string, IStructMemberRecord> Members { get; set; }
        public int Count { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

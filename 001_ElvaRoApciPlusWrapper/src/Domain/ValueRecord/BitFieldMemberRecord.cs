namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class BitFieldMemberRecord : IBitFieldMemberRecord
    {
        public IPrimitiveRecord ValueRecord { get; set; }
        public IEnumRecord EnumRecord { get; set; }
        public IScalarRecord ScalarRecord { get; set; }
        public string Identifier { get; set; }
        public string Caption { get; set; }
        /// <summary>
        /// StartBit and Size locate the bits in the parent BitField, e.g. StartBit 4 with Size 3
        /// covers bits 4 to 6.
        /// </summary>
        public int StartBit { get; set; }
        public int Size { get; set; }
    }
}

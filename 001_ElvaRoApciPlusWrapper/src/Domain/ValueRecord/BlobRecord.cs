namespace ElvaRo.ApciPlusWrapper.Domain.ValueRecord
{
    public class BlobRecord : IBlobRecord
    {
        /// <summary>
        /// Nothing in this class ties the Bytes length to DataSize.
        /// </summary>
        public byte[] Bytes { get; set; }
        public RecordType RecordType { get; set; }
        public int DataSize { get; set; }
    }
}

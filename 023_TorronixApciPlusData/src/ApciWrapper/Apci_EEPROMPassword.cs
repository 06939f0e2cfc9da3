namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Each password is held as separate high and low bytes. PartNumber may be null.
    /// </summary>
    public class Apci_EEPROMPassword
    {
        public string? PartNumber { get; set; }
        public byte AreaNumber { get; set; }
        public byte PWReadHighByte { get; set; }
        public byte PWReadLowByte { get; set; }
        public byte PWReadWriteHighByte { get; set; }
        public byte PWReadWriteLowByte { get; set; }
        public int ChecksumAddress { get; set; }
    }
}

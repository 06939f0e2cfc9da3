namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// The read/write value is held as two bytes. Read high then low, 0x12 and 0x34 give 0x1234.
    /// </summary>
    public class Apci_RamPassword
    {
        public string PartNumber { get; set; } = null!;
        public byte PWReadWriteHighByte { get; set; }
        public byte PWReadWriteLowByte { get; set; }
    }
}

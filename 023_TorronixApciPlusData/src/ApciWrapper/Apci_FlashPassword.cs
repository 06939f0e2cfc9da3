namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Only the read password is held here, split into a high byte and a low byte.
    /// </summary>
    public class Apci_FlashPassword
    {
        public string? PartNumber { get; set; }
        public byte PWReadHighByte { get; set; }
        public byte PWReadLowByte { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Additional data of a Tea2 main software: the byte order of its values and its flags (bit 0 soft
    /// reset supported, bit 1 depends on the CSW).
    /// </summary>
    public class Apci_SwAdditional
    {
        public byte ByteOrder { get; set; }
        public byte Flags { get; set; }
        public string PartNumber { get; set; } = null!;
    }
}

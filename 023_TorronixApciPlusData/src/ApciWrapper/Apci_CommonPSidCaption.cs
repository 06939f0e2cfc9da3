namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// PSidCaption starts as null despite its non-nullable type, so set it before use.
    /// </summary>
    public class Apci_CommonPSidCaption
    {
        public short PSidNumber { get; set; }
        public byte Language { get; set; }
        public string PSidCaption { get; set; } = null!;
    }
}

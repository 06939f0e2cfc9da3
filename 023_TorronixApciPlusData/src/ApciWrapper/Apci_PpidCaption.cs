namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// PpidCaption starts as null despite its non-nullable type, so set it before use.
    /// </summary>
    public class Apci_PpidCaption
    {
        public short PpidNumber { get; set; }
        public byte Language { get; set; }
        public string PpidCaption { get; set; } = null!;
    }
}

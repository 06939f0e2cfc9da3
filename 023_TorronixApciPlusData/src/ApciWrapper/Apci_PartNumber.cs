namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// This refers to its caption through CaptionId rather than holding the text itself.
    /// </summary>
    public class Apci_PartNumber
    {
        public string PartNumber { get; set; } = null!;
        public byte Type { get; set; }
        public int CaptionId { get; set; }
    }
}

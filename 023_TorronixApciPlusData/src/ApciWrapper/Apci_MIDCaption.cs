namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Holds a numeric CaptionId rather than caption text. MidNumber is limited to a byte.
    /// </summary>
    public class Apci_MIDCaption
    {
        public byte MidNumber { get; set; }
        public int ProductId { get; set; }
        public int CaptionId { get; set; }
    }
}

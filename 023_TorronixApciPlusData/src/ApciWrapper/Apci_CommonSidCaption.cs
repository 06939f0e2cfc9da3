namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// SidCaption has no initializer, so it stays null until assigned.
    /// </summary>
    public class Apci_CommonSidCaption
    {
        public short SidNumber { get; set; }
        public byte Language { get; set; }
        public string SidCaption { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Unlike Apci_FmiCaption, this caption is nullable and also carries MidNumber and PSidNumber.
    /// </summary>
    public class Apci_PSidFmiCaption
    {
        public byte MidNumber { get; set; }
        public short PSidNumber { get; set; }
        public byte FmiNumber { get; set; }
        public byte Language { get; set; }
        public string? FmiCaption { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Keyed by SidGroup, SidNumber and Language. Here a group, not a MidNumber, scopes the number.
    /// </summary>
    public class Apci_SpecificSidCaption
    {
        public byte SidGroup { get; set; }
        public short SidNumber { get; set; }
        public byte Language { get; set; }
        public string SidCaption { get; set; } = null!;
    }
}

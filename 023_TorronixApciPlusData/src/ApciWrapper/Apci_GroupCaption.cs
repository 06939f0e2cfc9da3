namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// GroupCaption starts as null despite its non-nullable type, so set it before use.
    /// </summary>
    public class Apci_GroupCaption
    {
        public int GroupCode { get; set; }
        public byte Language { get; set; }
        public string GroupCaption { get; set; } = null!;
    }
}

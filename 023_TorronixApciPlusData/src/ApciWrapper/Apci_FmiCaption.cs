namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// FmiCaption starts as null despite its non-nullable type, so set it before use.
    /// </summary>
    public class Apci_FmiCaption
    {
        public byte FmiNumber { get; set; }
        public byte Language { get; set; }
        public string FmiCaption { get; set; } = null!;
    }
}

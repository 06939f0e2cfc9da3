namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Only this caption row declares its text nullable. The other caption rows declare theirs
    /// non-nullable.
    /// </summary>
    public class Apci_QuantityCaption
    {
        public byte QuantityCode { get; set; }
        public byte Language { get; set; }
        public string? QuantityCaption { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// UpdateDate is kept as a nullable string and is never parsed into a date here.
    /// </summary>
    public class Apci_Language
    {
        public byte LanguageID { get; set; }
        public string? LanguageCode { get; set; }
        public string? UpdateDate { get; set; }
    }
}

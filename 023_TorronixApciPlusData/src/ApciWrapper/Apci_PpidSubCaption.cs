namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Language and BitNumber are strings here, while the other caption rows key Language as a
    /// byte.
    /// </summary>
    public class Apci_PpidSubCaption
    {
        public string PpidNumber { get; set; } = null!;
        public string Language { get; set; } = null!;
        public string BitNumber { get; set; } = null!;
        public string PpidSubCaption { get; set; } = null!;
    }
}

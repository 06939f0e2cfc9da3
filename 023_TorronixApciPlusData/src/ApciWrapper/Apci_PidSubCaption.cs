namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// All four members are strings, including PidNumber, Language and BitNumber, unlike the other
    /// caption rows.
    /// </summary>
    public class Apci_PidSubCaption
    {
        public string PidNumber { get; set; } = null!;
        public string Language { get; set; } = null!;
        public string BitNumber { get; set; } = null!;
        public string PidSubCaption { get; set; } = null!;
    }
}

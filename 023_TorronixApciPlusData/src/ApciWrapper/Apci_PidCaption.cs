namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// PidNumber is a short here, while Apci_PidSubCaption stores it as a string.
    /// </summary>
    public class Apci_PidCaption
    {
        public short PidNumber { get; set; }
        public byte Language { get; set; }
        public string PidCaption { get; set; } = null!;
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// This has the same shape as Apci_ParameterCodeDescription. Both strings start as null until
    /// assigned.
    /// </summary>
    public class Apci_ParameterCodeCaption
    {
        public string ParameterCode { get; set; } = null!;
        public byte Language { get; set; }
        public string Text { get; set; } = null!;
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Caption starts as null despite its non-nullable type. Language is a single byte.
    /// </summary>
    public class Apci_PartNumberCaption
    {
        public int Id { get; set; }
        public string Caption { get; set; } = null!;
        public byte Language { get; set; }
    }
}

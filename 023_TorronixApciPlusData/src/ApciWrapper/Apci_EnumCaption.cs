namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// EnumCaption has no initializer, so it stays null until assigned.
    /// </summary>
    public class Apci_EnumCaption
    {
        public int EnumCode { get; set; }
        public byte Language { get; set; }
        public string EnumCaption { get; set; }
    }
}

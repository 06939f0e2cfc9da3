namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// EnumValueCaption has no initializer, so it stays null until assigned.
    /// </summary>
    public class Apci_EnumValueCaption
    {
        public int EnumCode { get; set; }
        public byte EnumValueCode { get; set; }
        public byte Language { get; set; }
        public string EnumValueCaption { get; set; }
    }
}

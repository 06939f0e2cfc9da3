namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// EnumValueCode is a byte, so one EnumCode can have at most 256 value codes.
    /// </summary>
    public class Apci_EnumValue
    {
        public int EnumCode { get; set; }
        public byte EnumValueCode { get; set; }
        public double EnumValue { get; set; }
    }
}

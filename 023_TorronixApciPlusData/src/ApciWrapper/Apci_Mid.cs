namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// FunctionGroup is a short, while MidNumber and SIDGroup are single bytes.
    /// </summary>
    public class Apci_Mid
    {
        public byte MidNumber { get; set; }
        public short FunctionGroup { get; set; }
        public byte SIDGroup { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Additional data of a Tea2 main software: the byte order of its values.
    /// </summary>
    public class Apci_SwAdditional
    {
        public byte ByteOrder { get; set; }
    }
}

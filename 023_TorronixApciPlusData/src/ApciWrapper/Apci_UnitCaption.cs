namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// QuantityCode, UnitCode and Language together key one caption.
    /// </summary>
    public class Apci_UnitCaption
    {
        public byte QuantityCode { get; set; }
        public byte UnitCode { get; set; }
        public byte Language { get; set; }
        public string UnitCaption { get; set; } = null!;
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Holds only the code. Apci_QuantityCaption and Apci_UnitCaption carry the same QuantityCode.
    /// </summary>
    public class Apci_Quantity
    {
        public byte QuantityCode { get; set; }
    }
}

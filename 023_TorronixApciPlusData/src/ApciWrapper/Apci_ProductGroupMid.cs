namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Pairs a ProductId with a MidNumber; as a byte, MidNumber ranges from 0 to 255.
    /// </summary>
    public class Apci_ProductGroupMid
    {
        public int ProductId { get; set; }
        public byte MidNumber { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Adds one ParameterCode to a ProductId and MidNumber pair. ParameterCode stays null until a
    /// reader sets it.
    /// </summary>
    public class Apci_ProductGroupMidParameter
    {
        public int ProductId { get; set; }
        public byte MidNumber { get; set; }
        public string ParameterCode { get; set; } = null!;
    }
}

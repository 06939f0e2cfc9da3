namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// A parameter of one Tea2 main software: where it is stored (area and address) and on which MID.
    /// </summary>
    public class Apci_MswParameter
    {
        public int Id { get; set; }
        public string PartNumber { get; set; } = null!;
        public string ParameterCode { get; set; } = null!;
        public byte MidNumber { get; set; }
        public byte AreaNumber { get; set; }
        public int Address { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// ParameterCode may be null, and Exclusive defaults to false until set.
    /// </summary>
    public class Apci_FilterGroup
    {
        public int FilterGroupID { get; set; }
        public string? ParameterCode { get; set; }
        public bool Exclusive { get; set; }
    }
}

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// This links a string ParameterCode to a numeric GroupCode. ParameterCode starts as null until
    /// set.
    /// </summary>
    public class Apci_ParameterGroup
    {
        public string ParameterCode { get; set; } = null!;
        public int GroupCode { get; set; }
    }
}

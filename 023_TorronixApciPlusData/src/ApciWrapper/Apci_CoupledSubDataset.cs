namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// CoupledSubDSPartNumber is a byte, so part numbers are limited to 0 through 255.
    /// </summary>
    public class Apci_CoupledSubDataset
    {
        public int ParameterId { get; set; }
        public byte CoupledSubDSPartNumber { get; set; }
    }
}

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    ///  Represents RAM password data for firmware update encryption of flash files for J1587 ECU:s
    /// </summary>
    public class DataSet1RamPassword : IDataSet1RamPassword
    {
        /// <summary>
        /// The RAM password holds only a read/write password, as high and low bytes.
        /// </summary>
        public byte PasswordReadWriteHighByte { get; set; }
        public byte PasswordReadWriteLowByte { get; set; }
    }
}

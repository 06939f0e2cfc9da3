namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents flash password data for firmware update encryption of flash files for J1587 ECU:s
    /// </summary>
    public class DataSet1FlashPassword : IDataSet1FlashPassword
    {
        /// <summary>
        /// The flash password holds only a read password, as high and low bytes.
        /// </summary>
        public byte PasswordReadHighByte { get; set; }

        public byte PasswordReadLowByte { get; set; }
    }
}

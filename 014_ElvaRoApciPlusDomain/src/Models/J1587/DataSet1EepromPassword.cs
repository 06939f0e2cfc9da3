namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    ///  Represents EEPROM password data for firmware update encryption of flash files for J1587 ECU:s
    /// </summary>
    public class DataSet1EepromPassword : IDataSet1EepromPassword
    {
        /// <summary>
        /// This is the MID area number that is also used as the key in DataSet1.EepromPasswords.
        /// </summary>
        public byte AreaNumber { get; set; }
        /// <summary>
        /// Each 16-bit password is stored as separate high and low bytes.
        /// </summary>
        public byte PasswordReadHighByte { get; set; }
        public byte PasswordReadLowByte { get; set; }
        public byte PasswordReadWriteHighByte { get; set; }
        public byte PasswordReadWriteLowByte { get; set; }
        public uint ChecksumAddress { get; set; }
    }
}

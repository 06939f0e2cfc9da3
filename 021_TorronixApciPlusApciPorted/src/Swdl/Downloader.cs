using Torronix.ApciPlus.Communication.J1587;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    /// <summary>
    /// The downloader (DSW) of a package: the program written to the unit's RAM that then takes
    /// the flash writes. Held as the RAM write messages that carry it.
    /// </summary>
    internal class Downloader : IntelhexImage
    {
        private const byte PCMD_RAM_WRITE_2BYTE_ADDRESS = 0x42;

        /// <summary>
        /// RAM is written with 2-byte addresses; a downloader reaching above this is too long.
        /// </summary>
        private const uint MAX_ADDRESS = 0xFFFF;

        private readonly WriteblockQueue m_queue = new WriteblockQueue();

        public Downloader(WRITEBLOCKSTRUCT pWriteBlockStruct) : base(pWriteBlockStruct)
        {
        }

        internal bool GetNextMessage(out J1587SendMessage message)
        {
            return m_queue.Get(out message);
        }

        /// <summary>
        /// Each message is command 0x42, the data count, the 2-byte address and the data.
        /// </summary>
        protected override byte PutData(uint ulAddress, byte[] pData)
        {
            if (ulAddress + (uint)pData.Length - 1 > MAX_ADDRESS)
                return LINE_TOO_LONG;

            byte uchMaxLength = MaxDataLength(m_pWriteBlockStruct.uchDL_MaxMessageLength);
            for (int i = 0; i < pData.Length; i += uchMaxLength)
            {
                uint ulCurrent = ulAddress + (uint)i;
                int nLength = Math.Min(uchMaxLength, pData.Length - i);
                m_queue.Put(CreateMessage(PCMD_RAM_WRITE_2BYTE_ADDRESS,
                    new byte[] { (byte)nLength, (byte)((ulCurrent & 0xFF00) >> 8), (byte)(ulCurrent & 0xFF) },
                    pData, i, nLength));
            }
            return LINE_OK;
        }
    }
}

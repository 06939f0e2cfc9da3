using Torronix.ApciPlus.Communication.J1587;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    /// <summary>
    /// The main software (MSW) or one complementary software (CSW) of a package, held as the
    /// flash write messages that carry it, in the order of its Intel HEX lines.
    /// </summary>
    internal class Software : IntelhexImage
    {
        private const byte PCMD_FLASH_WRITE_3BYTE_ADDRESS = 0x4F;
        private const byte PCMD_FLASH_WRITE_SECTOR0 = 0x50;

        /// <summary>
        /// Flash is addressed with three bytes; data above this does not fit.
        /// </summary>
        private const uint MAX_ADDRESS = 0xFFFFFF;

        /// <summary>
        /// The sector commands 0x50 to 0x57 reach eight 64 KB sectors, up to this address; data
        /// above it (such as compressed images) is written with 3-byte addresses.
        /// </summary>
        private const uint MAX_SECTOR_ADDRESS = 0x7FFFF;

        private readonly WriteblockQueue m_queue = new WriteblockQueue();
        private byte m_uchId;
        private bool m_bCompressed;

        public Software(WRITEBLOCKSTRUCT pWriteBlockStruct) : base(pWriteBlockStruct)
        {
        }

        internal void SetId(byte uchId)
        {
            m_uchId = uchId;
        }

        internal byte GetId()
        {
            return m_uchId;
        }

        internal void SetCompressed(bool bCompressed)
        {
            m_bCompressed = bCompressed;
        }

        internal bool IsCompressed()
        {
            return m_bCompressed;
        }

        internal bool GetNextMessage(out J1587SendMessage message)
        {
            return m_queue.Get(out message);
        }

        /// <summary>
        /// Below 0x80000 the sector is in the command (0x50 + sector) followed by the 2-byte offset
        /// in the sector; above, command 0x4F is followed by the 3-byte address. No message
        /// crosses a sector end. Example: 16 bytes at 0x1FFF8 go as 8 bytes by 0x51 at offset
        /// 0xFFF8 and 8 bytes by 0x52 at offset 0.
        /// </summary>
        protected override byte PutData(uint ulAddress, byte[] pData)
        {
            if (ulAddress + (uint)pData.Length - 1 > MAX_ADDRESS)
                return LINE_TOO_LONG;

            byte uchMaxLength = MaxDataLength(m_pWriteBlockStruct.uchMSW_MaxMessageLength);
            int i = 0;
            while (i < pData.Length)
            {
                uint ulCurrent = ulAddress + (uint)i;
                int nLength = Math.Min(uchMaxLength, pData.Length - i);
                int nToSectorEnd = (int)(0x10000 - (ulCurrent & 0xFFFF));
                nLength = Math.Min(nLength, nToSectorEnd);

                J1587SendMessage message;
                if (ulCurrent <= MAX_SECTOR_ADDRESS)
                {
                    message = CreateMessage((byte)(PCMD_FLASH_WRITE_SECTOR0 + (ulCurrent >> 16)),
                        new byte[] { (byte)((ulCurrent & 0xFF00) >> 8), (byte)(ulCurrent & 0xFF) },
                        pData, i, nLength);
                }
                else
                {
                    message = CreateMessage(PCMD_FLASH_WRITE_3BYTE_ADDRESS,
                        new byte[] { (byte)((ulCurrent & 0xFF0000) >> 16), (byte)((ulCurrent & 0xFF00) >> 8), (byte)(ulCurrent & 0xFF) },
                        pData, i, nLength);
                }
                m_queue.Put(message);
                i += nLength;
            }
            return LINE_OK;
        }
    }
}

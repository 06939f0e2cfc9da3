using Torronix.ApciPlus.Communication.J1587;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    /// <summary>
    /// The dataset (DST) parts of a package, held per EEPROM area as the write messages for that
    /// area. The areas (id, start and end address) come from the package's area parameters, which
    /// precede the dataset in the package.
    /// </summary>
    internal class Dataset : IntelhexImage
    {
        private const byte PCMD_EEPROM_WRITE = 0x3B;

        /// <summary>
        /// EEPROM is written with 2-byte addresses.
        /// </summary>
        private const uint MAX_ADDRESS = 0xFFFF;

        private readonly Dictionary<byte, WriteblockQueue> m_areaQueues = new Dictionary<byte, WriteblockQueue>();

        public Dataset(WRITEBLOCKSTRUCT pWriteBlockStruct) : base(pWriteBlockStruct)
        {
        }

        internal bool IsThereAnyDataForArea(byte uchAreaId)
        {
            return m_areaQueues.TryGetValue(uchAreaId, out WriteblockQueue? queue) && queue.IsThereAnyData();
        }

        internal bool GetNextMessage(byte uchAreaId, out J1587SendMessage message)
        {
            message = null!;
            return m_areaQueues.TryGetValue(uchAreaId, out WriteblockQueue? queue) && queue.Get(out message);
        }

        /// <summary>
        /// Each byte goes to the area whose start and end addresses enclose it; a message never
        /// spans two areas. Data outside every area, or above 0xFFFF, does not fit the dataset.
        /// Each message is command 0x3B, the data count, the 2-byte address and the data.
        /// </summary>
        protected override byte PutData(uint ulAddress, byte[] pData)
        {
            if (ulAddress + (uint)pData.Length - 1 > MAX_ADDRESS)
                return LINE_TOO_LONG;

            int i = 0;
            while (i < pData.Length)
            {
                uint ulCurrent = ulAddress + (uint)i;
                int nArea = FindArea(ulCurrent);
                if (nArea < 0)
                    return LINE_TOO_LONG;

                uint ulAreaEnd = m_pWriteBlockStruct.ulAreaEndAdress[nArea];
                int nLength = Math.Min(DEFAULT_MAX_DATA_LENGTH, pData.Length - i);
                nLength = (int)Math.Min((uint)nLength, ulAreaEnd - ulCurrent + 1);

                byte uchAreaId = m_pWriteBlockStruct.uchAreaId[nArea];
                if (!m_areaQueues.TryGetValue(uchAreaId, out WriteblockQueue? queue))
                {
                    queue = new WriteblockQueue();
                    m_areaQueues.Add(uchAreaId, queue);
                }
                queue.Put(CreateMessage(PCMD_EEPROM_WRITE,
                    new byte[] { (byte)nLength, (byte)((ulCurrent & 0xFF00) >> 8), (byte)(ulCurrent & 0xFF) },
                    pData, i, nLength));
                i += nLength;
            }
            return LINE_OK;
        }

        private int FindArea(uint ulAddress)
        {
            for (int nArea = 0; nArea < m_pWriteBlockStruct.uchNumberOfAreas; nArea++)
            {
                if (ulAddress >= m_pWriteBlockStruct.ulAreaStartAdress[nArea]
                    && ulAddress <= m_pWriteBlockStruct.ulAreaEndAdress[nArea])
                {
                    return nArea;
                }
            }
            return -1;
        }
    }
}

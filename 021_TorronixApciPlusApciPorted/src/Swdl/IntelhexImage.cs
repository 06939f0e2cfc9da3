using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    /// <summary>
    /// Common part of the blocks a software package carries (downloader, software, CSW and
    /// dataset): it decodes their Intel HEX lines, keeps the address limits of the data and turns
    /// the data into the J1587 messages that write it.
    /// </summary>
    internal abstract class IntelhexImage
    {
        // PutIntelhexLine results, as WriteBlock.Parse reads them.
        internal const byte LINE_OK = 0;
        internal const byte LINE_TOO_LONG = 1;
        internal const byte LINE_ERROR = 0xFF;

        /// <summary>
        /// Data bytes per message when the package gives no length; 12 bytes fill a J1708 frame.
        /// </summary>
        protected const byte DEFAULT_MAX_DATA_LENGTH = 0x0C;

        /// <summary>
        /// The longest data part that still fits the 255-byte send buffer behind the header.
        /// </summary>
        private const byte MAX_DATA_LENGTH = 255 - 9;

        protected readonly WRITEBLOCKSTRUCT m_pWriteBlockStruct;
        private uint m_ulBaseAddress;
        private uint m_ulStartAddress = uint.MaxValue;
        private uint m_ulEndAddress;

        protected IntelhexImage(WRITEBLOCKSTRUCT pWriteBlockStruct)
        {
            m_pWriteBlockStruct = pWriteBlockStruct;
        }

        /// <summary>
        /// Takes one record (":LLAAAATT data CC"). Data records are checked and stored, extended
        /// address records move the base of the next data; ulNumberOfData grows by the data bytes
        /// taken. Returns 0 when the line is taken, 1 when its data lies outside what the block may
        /// hold and 255 for a record that is not valid Intel HEX.
        /// </summary>
        internal byte PutIntelhexLine(string pLine, ref uint ulNumberOfData)
        {
            byte[]? pRecord = DecodeRecord(pLine);
            if (pRecord == null)
                return LINE_ERROR;

            byte uchLength = pRecord[0];
            uint ulOffset = (uint)((pRecord[1] << 8) | pRecord[2]);
            byte[] pData = pRecord.Skip(4).Take(uchLength).ToArray();

            switch ((IntelHexRecordType)pRecord[3])
            {
                case IntelHexRecordType.DataRecord:
                    if (uchLength == 0)
                        return LINE_OK;
                    uint ulAddress = m_ulBaseAddress + ulOffset;
                    byte uchRet = PutData(ulAddress, pData);
                    if (uchRet != LINE_OK)
                        return uchRet;
                    if (ulAddress < m_ulStartAddress)
                        m_ulStartAddress = ulAddress;
                    if (ulAddress + uchLength - 1 > m_ulEndAddress)
                        m_ulEndAddress = ulAddress + uchLength - 1;
                    ulNumberOfData += uchLength;
                    return LINE_OK;
                case IntelHexRecordType.EoF:
                case IntelHexRecordType.StartSegmentAddress:
                case IntelHexRecordType.StartLinearAddress:
                    return LINE_OK;
                case IntelHexRecordType.ExtendedSegmentAddress:
                    if (uchLength != 2)
                        return LINE_ERROR;
                    m_ulBaseAddress = (uint)((pData[0] << 8) | pData[1]) << 4;
                    return LINE_OK;
                case IntelHexRecordType.ExtendedLinearAddres:
                    if (uchLength != 2)
                        return LINE_ERROR;
                    m_ulBaseAddress = (uint)((pData[0] << 8) | pData[1]) << 16;
                    return LINE_OK;
                default:
                    return LINE_ERROR;
            }
        }

        /// <summary>
        /// Lowest and highest address holding data. With no data the start is above the end.
        /// </summary>
        internal void GetLimits(out uint pulStartAddress, out uint pulEndAddress)
        {
            pulStartAddress = m_ulStartAddress;
            pulEndAddress = m_ulEndAddress;
        }

        /// <summary>
        /// Stores the data of one data record at its absolute address.
        /// </summary>
        protected abstract byte PutData(uint ulAddress, byte[] pData);

        /// <summary>
        /// Message length from the package, or the default when the package gives none.
        /// </summary>
        protected static byte MaxDataLength(byte uchPackageLength)
        {
            if (uchPackageLength == 0)
                return DEFAULT_MAX_DATA_LENGTH;
            return uchPackageLength > MAX_DATA_LENGTH ? MAX_DATA_LENGTH : uchPackageLength;
        }

        /// <summary>
        /// A proprietary message to the unit: tester MID, PID 254, unit MID, the count of bytes
        /// that follow, the command, its header bytes and the data.
        /// </summary>
        protected J1587SendMessage CreateMessage(byte uchPCMD, byte[] pHeader, byte[] pData, int nDataIndex, int nDataLength)
        {
            byte[] pMessage = new byte[5 + pHeader.Length + nDataLength];
            pMessage[0] = Defines.PCMD_TESTER;
            pMessage[1] = Defines.BID_ACTECU;
            pMessage[2] = m_pWriteBlockStruct.uchMID;
            pMessage[3] = (byte)(1 + pHeader.Length + nDataLength);
            pMessage[4] = uchPCMD;
            Array.Copy(pHeader, 0, pMessage, 5, pHeader.Length);
            Array.Copy(pData, nDataIndex, pMessage, 5 + pHeader.Length, nDataLength);
            return new J1587SendMessage(pMessage, 1);
        }

        /// <summary>
        /// Returns the record's bytes (length, address, type, data, checksum) or null when the
        /// line is no complete record or its checksum does not add up to zero.
        /// </summary>
        internal static byte[]? DecodeRecord(string pLine)
        {
            if (pLine.Length < 11 || pLine[0] != ':' || (pLine.Length - 1) % 2 != 0)
                return null;

            byte[] pRecord = new byte[(pLine.Length - 1) / 2];
            for (int i = 0; i < pRecord.Length; i++)
            {
                int nHigh = HexValue(pLine[1 + 2 * i]);
                int nLow = HexValue(pLine[2 + 2 * i]);
                if (nHigh < 0 || nLow < 0)
                    return null;
                pRecord[i] = (byte)((nHigh << 4) | nLow);
            }

            if (pRecord.Length != pRecord[0] + 5)
                return null;

            byte uchSum = 0;
            foreach (byte b in pRecord)
                uchSum += b;
            return uchSum == 0 ? pRecord : null;
        }

        private static int HexValue(char c)
        {
            if (c >= '0' && c <= '9')
                return c - '0';
            if (c >= 'A' && c <= 'F')
                return c - 'A' + 10;
            if (c >= 'a' && c <= 'f')
                return c - 'a' + 10;
            return -1;
        }
    }
}

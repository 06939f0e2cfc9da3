using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    /// <summary>
    /// What a parsed block tells about its package, for checking a block and for building a
    /// patch block from it.
    /// </summary>
    partial class WriteBlock
    {
        // Operation states of Parse whose rows carry the downloader, the software and the CSWs.
        private const int STATE_DOWNLOADER = 4;
        private const int STATE_SOFTWARE = 5;
        private const int STATE_CSW = 9;
        private const int STATE_DATASET_1 = 6;
        private const int STATE_DATASET_2 = 7;

        /// <summary>
        /// Start and end (the '\n') of every row Parse has read, with the operation state the row
        /// belongs to.
        /// </summary>
        private readonly List<(int nStart, int nEnd, int nOperationState)> m_rowStates = new();

        internal PackageInfo GetPackageInfo()
        {
            return new PackageInfo
            {
                version = string.Empty,
                mid = MyWriteBlockStruct.uchMID,
                mswIncluded = (byte)(MySoftware != null ? 1 : 0),
                mswMaxMessageLength = MyWriteBlockStruct.uchMSW_MaxMessageLength,
                ecuPartNumber = new string(MyWriteBlockStruct.chECU_PN).TrimEnd('\0'),
                mswPartNumber = new string(MyWriteBlockStruct.chMSW_PN).TrimEnd('\0'),
                dst1PartNumber = string.Empty,
                supportedDswBaudrates = MyWriteBlockStruct.ulDSWBaudrate.Take(MyWriteBlockStruct.uchNumberOfDSWBaudrates).ToArray(),
                supportedMswBaudrates = MyWriteBlockStruct.ulMSWBaudrate.Take(MyWriteBlockStruct.uchNumberOfMSWBaudrates).ToArray(),
                supportedDstBaudrates = MyWriteBlockStruct.ulDSTBaudrate.Take(MyWriteBlockStruct.uchNumberOfDSTBaudrates).ToArray()
            };
        }

        internal bool HasDataset()
        {
            return MyDataset != null;
        }

        /// <summary>
        /// The rows of the parsed block without those of the downloader, software and CSW blocks,
        /// each with whether it belongs to a dataset block.
        /// </summary>
        internal List<(byte[] pRow, bool bDataset)> GetRowsWithoutSoftware(byte[] pMyBlock)
        {
            return m_rowStates
                .Where(r => r.nOperationState != STATE_DOWNLOADER && r.nOperationState != STATE_SOFTWARE && r.nOperationState != STATE_CSW)
                .Select(r => (pMyBlock.Skip(r.nStart).Take(r.nEnd - r.nStart).ToArray(),
                    r.nOperationState == STATE_DATASET_1 || r.nOperationState == STATE_DATASET_2))
                .ToList();
        }
    }
}

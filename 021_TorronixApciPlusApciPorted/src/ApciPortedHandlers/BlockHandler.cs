using System.Text;
using Torronix.ApciPlus.ApciPorted.Communication;
using Torronix.ApciPlus.ApciPorted.Swdl;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Utilities;
using ApciDb = Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
    /// <summary>
    /// Software download calls: writing a package (block) to a unit, following that write, and
    /// the patch block, a package cut down to its parameter and dataset blocks whose dataset
    /// bytes can be changed before it is written. The latest write and the patch block are shared
    /// by all callers, like the login in ApciPorted.
    /// </summary>
    internal static class BlockHandler
    {
        private static WriteBlock? MyWriteBlock;

        /// <summary>
        /// Rows of the patch block (without their '\n') and whether each belongs to a dataset.
        /// </summary>
        private static List<(byte[] pRow, bool bDataset)>? MyPatchBlock;

        internal static ReturnCode WriteBlockEx(Port MyPort, Login MyLogin, byte[] block, int size, ComProps comProps, Fingerprint fingerprint, uint maxBaudrate)
        {
            if (MyPort == null)
                return ReturnCode.RUN_NO_COM_HANDLE;
            if (!Authorization.ENABLE_WRITE_BLOCK_EX)
                return ReturnCode.RUN_NOT_SUPPORTED;

            // The block is copied, so the caller may reuse its buffer while the write runs.
            byte[] pMyBlock = block.Take(size).ToArray();

            // A new write replaces the previous one, whose progress and statistics are then gone.
            MyWriteBlock = new WriteBlock(MyPort, MyLogin, comProps, fingerprint, maxBaudrate);
            return MyWriteBlock.Parse(pMyBlock, true);
        }

        // The checks every call on the latest write starts with: a port, the call enabled, a write made.
        private static ReturnCode CheckLatestWrite(Port MyPort, bool enabled)
        {
            if (MyPort == null)
                return ReturnCode.RUN_NO_COM_HANDLE;
            if (!enabled)
                return ReturnCode.RUN_NOT_SUPPORTED;
            if (MyWriteBlock == null)
                return ReturnCode.WriteblockexNotCalled;
            return ReturnCode.Success;
        }

        internal static ReturnCode GetWriteBlockFailureInfo(Port MyPort, out StatsFailureStruct statsFailureStruct)
        {
            statsFailureStruct = new StatsFailureStruct();
            ReturnCode check = CheckLatestWrite(MyPort, Authorization.ENABLE_GET_WRITE_BLOCK_FAILUREINFO);
            if (check != ReturnCode.Success)
                return check;

            return MyWriteBlock.GetFailureInfo(out statsFailureStruct);
        }

        /// <summary>
        /// Marked obsolete in the API: the call is not supported by this implementation.
        /// </summary>
        internal static ReturnCode ClearBlock(byte[] data)
        {
            throw new NotSupportedException("Untested ported code");
        }

        internal static ReturnCode CheckWriteBlockProgress(Port MyPort, out byte percentWorkDone, out uint perThousandWorkDone)
        {
            percentWorkDone = 0;
            perThousandWorkDone = 0;
            ReturnCode check = CheckLatestWrite(MyPort, Authorization.ENABLE_CHECK_WRITE_BLOCK_PROGRESS);
            if (check != ReturnCode.Success)
                return check;

            return MyWriteBlock.GetProgress(out percentWorkDone, out perThousandWorkDone);
        }

        internal static ReturnCode CheckWriteBlockProgressEx(Port MyPort, out byte percentWorkDone, out uint perThousandWorkDone, out ProgressStruct progressStruct)
        {
            percentWorkDone = 0;
            perThousandWorkDone = 0;
            progressStruct = new ProgressStruct();
            ReturnCode check = CheckLatestWrite(MyPort, Authorization.ENABLE_CHECK_WRITE_BLOCK_PROGRESS_EX);
            if (check != ReturnCode.Success)
                return check;

            return MyWriteBlock.GetProgressEx(out percentWorkDone, out perThousandWorkDone, out progressStruct);
        }

        internal static ReturnCode GetWriteBlockStatistics(Port MyPort, out StatsTotalStruct statsTotalStruct, out StatsDswStruct statsDswStruct,
            out StatsMswStruct statsMswStruct, out StatsDstStruct statsDstStruct, out byte cswCount)
        {
            statsTotalStruct = new StatsTotalStruct();
            statsDswStruct = new StatsDswStruct();
            statsMswStruct = new StatsMswStruct();
            statsDstStruct = new StatsDstStruct();
            cswCount = 0;
            ReturnCode check = CheckLatestWrite(MyPort, Authorization.ENABLE_GET_WRITE_BLOCK_STATISTICS);
            if (check != ReturnCode.Success)
                return check;

            return MyWriteBlock.GetStatistics(out statsTotalStruct, out statsDswStruct, out statsMswStruct, out statsDstStruct, out cswCount);
        }

        internal static ReturnCode GetNextWriteBlockStatisticsCsw(Port MyPort, out StatsCswStruct statsCswStruct)
        {
            statsCswStruct = new StatsCswStruct();
            ReturnCode check = CheckLatestWrite(MyPort, Authorization.ENABLE_GET_WRITE_BLOCK_STATISTICS);
            if (check != ReturnCode.Success)
                return check;

            return MyWriteBlock.GetNextStatisticsCSW(out statsCswStruct);
        }

        /// <summary>
        /// Parses the block as a write would, without any unit, and reports what the package holds.
        /// A block the write would refuse gives the same code here.
        /// </summary>
        internal static ReturnCode ApciCheckBlockEx(byte[] data, out PackageInfo packageInfo)
        {
            packageInfo = new PackageInfo();
            if (!Authorization.ENABLE_CHECK_BLOCK)
                return ReturnCode.RUN_NOT_SUPPORTED;

            WriteBlock pCheck = new WriteBlock(null!, null!, new ComProps(), null!, 0);
            ReturnCode ret = pCheck.Parse(data, true, false);
            if (ret != ReturnCode.OK)
                return ret;

            packageInfo = pCheck.GetPackageInfo();
            return ReturnCode.Success;
        }

        /// <summary>
        /// Keeps the parameter and dataset blocks of the package as the patch block and reports
        /// the package's MSW part number.
        /// </summary>
        internal static ReturnCode CreatePatchBlock(byte[] block, int size, StringBuilder mswPartNumber, StringBuilder dst1Partnumber)
        {
            if (!Authorization.ENABLE_PATCH_PARAMETERS)
                return ReturnCode.RUN_NOT_SUPPORTED;

            byte[] pMyBlock = block.Take(size).ToArray();
            WriteBlock pCheck = new WriteBlock(null!, null!, new ComProps(), null!, 0);
            ReturnCode ret = pCheck.Parse(pMyBlock, true, false);
            if (ret != ReturnCode.OK)
                return ret;

            // Only the dataset can be patched; a package without one gives no patch block.
            if (!pCheck.HasDataset())
                return ReturnCode.NoPatchableProgblock;

            MyPatchBlock = pCheck.GetRowsWithoutSoftware(pMyBlock);

            PackageInfo packageInfo = pCheck.GetPackageInfo();
            mswPartNumber.Clear().Append(packageInfo.mswPartNumber);
            dst1Partnumber.Clear().Append(packageInfo.dst1PartNumber);
            return ReturnCode.Success;
        }

        internal static ReturnCode ClearPatchBlock()
        {
            if (!Authorization.ENABLE_PATCH_PARAMETERS)
                return ReturnCode.RUN_NOT_SUPPORTED;

            MyPatchBlock = null;
            return ReturnCode.Success;
        }

        internal static ReturnCode PatchNumericParameter(ApciDb.ParameterStruct pParameterStruct, double[] dValue)
        {
            if (!Authorization.ENABLE_PATCH_PARAMETERS)
                return ReturnCode.RUN_NOT_SUPPORTED;
            if (MyPatchBlock == null)
                return ReturnCode.NoPatchableProgblock;

            ReturnCode ret = ParameterHandler.DescrambleAndValidate(pParameterStruct, out ApciDbPorted.DescrambledParameterStruct parameterStruct,
                ParameterHandler.NumOrStr.Numeric, ParameterHandler.RwAccess.Write);
            if (ret != ReturnCode.Success)
                return ret;

            return PatchData(parameterStruct, ParameterHandler.GetArrayFromValue(parameterStruct, dValue));
        }

        internal static ReturnCode PatchStringParameter(ApciDb.ParameterStruct pParameterStruct, StringBuilder sValue)
        {
            if (!Authorization.ENABLE_PATCH_PARAMETERS)
                return ReturnCode.RUN_NOT_SUPPORTED;
            if (MyPatchBlock == null)
                return ReturnCode.NoPatchableProgblock;

            ReturnCode ret = ParameterHandler.DescrambleAndValidate(pParameterStruct, out ApciDbPorted.DescrambledParameterStruct parameterStruct,
                ParameterHandler.NumOrStr.String, ParameterHandler.RwAccess.Write);
            if (ret != ReturnCode.Success)
                return ret;

            // One byte per character, cut or zero-filled to the parameter's length.
            byte[] data = new byte[ParameterHandler.CalculateDataLength(parameterStruct)];
            byte[] chars = Extensions.ToLatin1ByteArray(sValue);
            Array.Copy(chars, data, Math.Min(chars.Length, data.Length));

            return PatchData(parameterStruct, data);
        }

        /// <summary>
        /// Writes the patch block to the unit; it is written like any block and followed with the
        /// same progress and statistics calls.
        /// </summary>
        internal static ReturnCode WritePatchBlockEx(Port MyPort, Login MyLogin, ref ComProps comProps, Fingerprint fingerprint, uint maxBaudrate)
        {
            if (!Authorization.ENABLE_PATCH_PARAMETERS)
                return ReturnCode.RUN_NOT_SUPPORTED;
            if (MyPatchBlock == null)
                return ReturnCode.NoPatchableProgblock;

            byte[] pBlock = MyPatchBlock.SelectMany(r => r.pRow.Append((byte)'\n')).ToArray();
            return WriteBlockEx(MyPort, MyLogin, pBlock, pBlock.Length, comProps, fingerprint, maxBaudrate);
        }

        /// <summary>
        /// Puts the parameter's new bytes into the dataset of the patch block. All of its bytes
        /// must be in the dataset. Outside the EEPROM area the area checksum is kept as
        /// ParameterHandler keeps it on a write: each of its two bytes is the XOR of the bytes at
        /// even or odd addresses, so the old bytes are XORed out and the new ones in.
        /// </summary>
        private static ReturnCode PatchData(ApciDbPorted.DescrambledParameterStruct parameterStruct, byte[] newValue)
        {
            uint ulAddress = (uint)parameterStruct.lAddress;
            byte[]? oldValue = ReadDataset(ulAddress, newValue.Length);
            if (oldValue == null || newValue.Length == 0)
                return ReturnCode.ParameterNotPatchable;

            byte[]? checksum = null;
            bool bUpdateChecksum = parameterStruct.bAreaNumber != (byte)ApciDbPorted.ParameterAccess.AreaNumberEEPROM;
            if (bUpdateChecksum)
            {
                checksum = ReadDataset((uint)parameterStruct.lChecksumAddress, 2);
                if (checksum == null)
                    return ReturnCode.ParameterNotPatchable;

                for (int i = 0; i < newValue.Length; i++)
                {
                    int cIndex = (ulAddress + i) % 2 != 0 ? 1 : 0;
                    checksum[cIndex] = (byte)(checksum[cIndex] ^ oldValue[i] ^ newValue[i]);
                }
            }

            WriteDataset(ulAddress, newValue);
            if (checksum != null)
                WriteDataset((uint)parameterStruct.lChecksumAddress, checksum);
            return ReturnCode.Success;
        }

        /// <summary>
        /// The dataset bytes at ulAddress onward, or null when any of them is not in the dataset.
        /// </summary>
        private static byte[]? ReadDataset(uint ulAddress, int nLength)
        {
            byte[] data = new byte[nLength];
            bool[] found = new bool[nLength];
            VisitDatasetRecords((ulRecordAddress, pRecord) =>
            {
                for (int i = 0; i < pRecord[0]; i++)
                {
                    long nIndex = (long)ulRecordAddress + i - ulAddress;
                    if (nIndex >= 0 && nIndex < nLength)
                    {
                        data[nIndex] = pRecord[4 + i];
                        found[nIndex] = true;
                    }
                }
                return false;
            });
            return found.All(f => f) ? data : null;
        }

        private static void WriteDataset(uint ulAddress, byte[] data)
        {
            VisitDatasetRecords((ulRecordAddress, pRecord) =>
            {
                bool bChanged = false;
                for (int i = 0; i < pRecord[0]; i++)
                {
                    long nIndex = (long)ulRecordAddress + i - ulAddress;
                    if (nIndex >= 0 && nIndex < data.Length)
                    {
                        pRecord[4 + i] = data[nIndex];
                        bChanged = true;
                    }
                }
                return bChanged;
            });
        }

        /// <summary>
        /// Calls visit with the absolute address and the decoded bytes of every data record of the
        /// dataset rows, following the extended address records as the Dataset does. A record that
        /// visit reports changed gets a new checksum and is written back into its row in place.
        /// </summary>
        private static void VisitDatasetRecords(Func<uint, byte[], bool> visit)
        {
            uint ulBaseAddress = 0;
            for (int nRow = 0; nRow < MyPatchBlock!.Count; nRow++)
            {
                (byte[] pRow, bool bDataset) = MyPatchBlock[nRow];
                if (!bDataset)
                    continue;

                int nStart = Array.IndexOf(pRow, (byte)':');
                if (nStart < 0)
                    continue;
                int nEnd = nStart + 1;
                while (nEnd < pRow.Length && Uri.IsHexDigit((char)pRow[nEnd]))
                    nEnd++;

                byte[]? pRecord = IntelhexImage.DecodeRecord(Encoding.Latin1.GetString(pRow, nStart, nEnd - nStart));
                if (pRecord == null)
                    continue;

                switch ((IntelHexRecordType)pRecord[3])
                {
                    case IntelHexRecordType.DataRecord:
                        uint ulRecordAddress = ulBaseAddress + (uint)((pRecord[1] << 8) | pRecord[2]);
                        if (visit(ulRecordAddress, pRecord))
                        {
                            byte uchSum = 0;
                            for (int i = 0; i < pRecord.Length - 1; i++)
                                uchSum += pRecord[i];
                            pRecord[pRecord.Length - 1] = (byte)(0x100 - uchSum);
                            byte[] pText = Encoding.ASCII.GetBytes(Convert.ToHexString(pRecord));
                            Array.Copy(pText, 0, pRow, nStart + 1, pText.Length);
                        }
                        break;
                    case IntelHexRecordType.ExtendedSegmentAddress when pRecord[0] == 2:
                        ulBaseAddress = (uint)((pRecord[4] << 8) | pRecord[5]) << 4;
                        break;
                    case IntelHexRecordType.ExtendedLinearAddres when pRecord[0] == 2:
                        ulBaseAddress = (uint)((pRecord[4] << 8) | pRecord[5]) << 16;
                        break;
                }
            }
        }
    }
}

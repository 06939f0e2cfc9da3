/*
 * Parses a line-oriented text block of bracketed section headers, "name = value" parameter rows
 * and Intel HEX data records, then runs the ECU download on a background task over J1587 messages.
 * Parse fills MyWriteBlockStruct with passwords, delays, memory areas and baud-rate lists, and
 * feeds data records to the Downloader, Software, CSW Software or Dataset object for the current
 * section. It then checks the CSW address ranges and starts WriteblockThreadEx, which logs in,
 * switches baud rates, sends loader, software, CSW and dataset messages with retries, and logs
 * out. Callers then poll GetProgress or GetProgressEx. Those methods read WriteblockThreadRet and
 * m_progress, which the background task updates. Parse must run first, because the background
 * steps use the objects and parameters it collects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torronix.ApciPlus.ApciPorted.Communication;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication.J1587;
using J1587Common = Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    partial class WriteBlock
    {
        /// <summary>
        /// Longest row, in bytes, that Parse accepts (0x020C = 524). A 525-byte row fails with
        /// PARAMETER_OOB, while a 524-byte row is accepted. It is also the size of the zero-filled
        /// buffer each row is copied into before it is split into tokens.
        /// </summary>
        private const int MaxIntelHexRow       = 0x020C;
        /// <summary>
        /// Subtracted from both limits of a compressed software or CSW image before the overlap
        /// checks in Parse, so compressed and plain images are compared in one address space. For
        /// example, compressed limits 0x90000–0x9FFFF are checked as 0x10000–0x1FFFF.
        /// </summary>
        private const uint COMPRESSION_OFFSET  = 0x80000;
        /// <summary>
        /// Compared, ignoring case, with the first token of a row that is not a comment, data
        /// record, header or parameter row. A match marks the current software (state 5) or the
        /// current CSW (state 9) as compressed.
        /// </summary>
        private const string COMPRESSED_TAG    = ";HEXCOMP";


        private readonly PrivateLog log = new PrivateLog(typeof(WriteBlock));

        private readonly Port                 MyPort;
        private readonly Login                MyLogin;
        private          Software             MySoftware;
        /// <summary>
        /// The CSW whose header Parse read most recently. Data records in state 9 and a compressed
        /// tag in state 9 go to this object.
        /// </summary>
        private          Software             MyCSW;
        /// <summary>
        /// Every CSW read so far, re-sorted by ID after each insert. It stays null until the first
        /// CSW header. The overlap checks and the background writes both walk it in ID order, not
        /// address order.
        /// </summary>
        private          List<Software>       MyCSWList;
        /// <summary>
        /// A single Dataset created by whichever dataset content header comes first. Both content
        /// sections (states 6 and 7) add their records to it.
        /// </summary>
        private          Dataset              MyDataset;
        /// <summary>
        /// Set when the matching dataset content header is first seen, so a repeated header can be
        /// rejected. The first header fails with FAILED and the second with SIZE_NOT_SET.
        /// </summary>
        private          bool                 bDSTContent_1Found;
        private          bool                 bDSTContent_2Found;
        /// <summary>
        /// Created only when its header is read. A non-null value, together with software or CSWs,
        /// lets the background task run the flash login, loader download and software steps.
        /// </summary>
        private          Downloader           MyDownloader;
        /// <summary>
        /// IN_PROGRESS from construction until the background task stores the final result. Either
        /// WriteBlockFailure writes the failing code or the successful end writes OK. GetProgressEx
        /// hands it back to callers on another thread.
        /// </summary>
        private          ReturnCode           WriteblockThreadRet;
        /// <summary>
        /// Running total of data bytes taken in from data records during Parse. Each loader's
        /// PutIntelhexLine advances it by ref, and the difference per record is added to the
        /// progress work total.
        /// </summary>
        private          uint                 ulNumberOfData;
        /// <summary>
        /// Running total of payload bytes the ECU acknowledged with a 0x09 reply, summed across
        /// loader, software, CSW and dataset messages.
        /// </summary>
        private          uint                 ulNumberOfDataProgrammed;
        /// <summary>
        /// Highest baud rate the station allows, as given to the constructor. Parse lowers it to a
        /// rate the port supports, and MaxValidBaudrate uses it as the ceiling for each chosen
        /// rate.
        /// </summary>
        private          uint                 ulStationMaxBaudRate;
        private          ComProps             MyComStruct;
        /// <summary>
        /// Collects every parsed parameter: MID, passwords, delays, flags, area tables, baud-rate
        /// lists and, later, the chosen rates. Each Downloader, Software and Dataset that Parse
        /// creates is constructed with it.
        /// </summary>
        private readonly WRITEBLOCKSTRUCT      MyWriteBlockStruct;
        private readonly Fingerprint           MyInFingerPrintStruct;
        /// <summary>
        /// Tracks work totals, steps, retries and statistics. Both Parse and the background task
        /// report into it, and the public getters read it.
        /// </summary>
        private readonly WriteBlockProgress    m_progress;
        /// <summary>
        /// Null until WriteblockThreadEx creates it from the parsed MID and baud-change delay. The
        /// finally block in WriteblockThreadExFinally resets the port to the default rate through
        /// it.
        /// </summary>
        private          Torronix.ApciPlus.ApciPorted.Communication.CBaudrate baudrate;


        /// <summary>
        /// Only stores its inputs and resets the counters and flags. No parsing or port traffic
        /// happens until Parse is called.
        /// </summary>
        public WriteBlock(Port InPort, Login InLogin, ComProps pComStruct, Fingerprint pFingerPrintStruct, uint ulMaxBaud)
        {
            m_progress                   = new WriteBlockProgress();
            MyWriteBlockStruct           = new WRITEBLOCKSTRUCT();
            MyPort                       = InPort;
            MyLogin                      = InLogin;
            bDSTContent_1Found           = false;
            bDSTContent_2Found           = false;
            ulNumberOfDataProgrammed     = 0;
            ulNumberOfData               = 0;
            ulStationMaxBaudRate         = ulMaxBaud;
            WriteblockThreadRet          = ReturnCode.IN_PROGRESS;   // Initiate to abnormal return code
            MyComStruct                  = pComStruct;
            MyInFingerPrintStruct        = pFingerPrintStruct;
        }

        /************************************************************************
        * FUNCTION: Writeblock.GetProgress (public)                             *
        * DESCRIPTION:                                                          *
        *     Function that gets programming progress.                          *
        * Returns: ReturnCode                                                   *
        *************************************************************************/

        public ReturnCode GetProgress(out byte percent, out uint perThousand)
        {
            // Same result rules as GetProgressEx; the detailed progress record is discarded.
            return GetProgressEx(out percent, out perThousand, out ProgressStruct _);
        }

        /************************************************************************
        * FUNCTION: Writeblock.GetProgressEx (public)                           *
        * DESCRIPTION:                                                          *
        *     Function that gets programming progress.                          *
        * Returns: ReturnCode                                                   *
        *************************************************************************/

        public ReturnCode GetProgressEx(out byte percent, out uint perThousand, out ProgressStruct pProgressStruct) {

            // A non-OK code from the progress object is returned first. Only when the progress
            // read succeeds does the thread's own state show through.
            ReturnCode uchRet = m_progress.GetProgress(out percent, out perThousand, out pProgressStruct);

            if (uchRet != ReturnCode.OK) {

                return uchRet;
            }

            // While the task runs this is IN_PROGRESS. After that it is OK or the code that
            // WriteBlockFailure stored.
            return WriteblockThreadRet;

        } //WriteBlockGetProgress

        /************************************************************************
        * FUNCTION: Writeblock.GetStatistics                                    *
        * DESCRIPTION:                                                          *
        *     Function that gets programming statistics.                        *
        * Returns: ReturnCode                                                   *
        *************************************************************************/

        public ReturnCode GetStatistics(out StatsTotalStruct pStatsTotalStruct,
                                               out StatsDswStruct   pStatsDSWStruct,
                                               out StatsMswStruct   pStatsMSWStruct,
                                               out StatsDstStruct   pStatsDSTStruct,
                                               out byte             puchCSWCount) {

            return m_progress.GetStatistics(out pStatsTotalStruct, out pStatsDSWStruct, out pStatsMSWStruct, out pStatsDSTStruct, out puchCSWCount);

        }//WriteblockGetStatistics

        /************************************************************************
        * FUNCTION: Writeblock.GetNextStatisticsCSW                             *
        * DESCRIPTION:                                                          *
        *     Function that gets all CSW downloading statistics.                *
        * Returns: ReturnCode                                                   *
        *************************************************************************/

        public ReturnCode GetNextStatisticsCSW(out StatsCswStruct pStatsCSWStruct) {

            return m_progress.GetNextStatisticsCSW(out pStatsCSWStruct);

        }//WriteblockGetNextStatisticsCSW


        /************************************************************************
        * FUNCTION: Writeblock.GetFailureInfo                                   *
        * DESCRIPTION:                                                          *
        *      Puts together information for latest ECU SW download failure.    *
        * Returns: ReturnCode                                                   *
        *************************************************************************/

        public ReturnCode GetFailureInfo(out StatsFailureStruct pStatsFailureStruct) {

            return m_progress.GetFailureInfo(out pStatsFailureStruct);

        }//WriteBlockGetFailureInfo

        /************************************************************************
        * FUNCTION: Writeblock.Parse                                            *
        * DESCRIPTION:                                                          *
        *     Function that parses an intelhex file.                            *
        * Returns: ReturnCode                                                   *
        *************************************************************************/

        public ReturnCode Parse(byte[] pMyBlock, bool bcanChangeBaud, bool bStartWrite = true)
        {
            // Walks pMyBlock one '\n'-terminated row at a time, using nOperationState to remember
            // the current section. Headers select a state, parameter rows fill MyWriteBlockStruct,
            // and data records go to the section's loader object. After the cross-checks, it
            // either returns OK (when bStartWrite is false) or starts the background write.
            // Progress is enabled first so that every EndFail call below is recorded.
            m_progress.Enable(true);

            // Every keyword below is derived from the leading bytes of this text, so editing it
            // changes all of them.
            byte[] chSource = "Exception #%u (no message available).".ToCharArray().Select(x => (byte)x).ToArray();

            // Builds a keyword as long as the mask, with byte k equal to chSource[k] XOR mask[k].
            // The longest mask below has 29 bytes, within the 37 bytes of chSource. A mask longer
            // than chSource would throw IndexOutOfRangeException.
            byte[] Unmask(params byte[] mask)
            {
                byte[] chKeyword = new byte[mask.Length];
                for (int k = 0; k < mask.Length; k++)
                    chKeyword[k] = (byte)(chSource[k] ^ mask[k]);
                return chKeyword;
            }

            // Clears all three baud-rate lists so a list from an earlier Parse call cannot linger.
            // A zero entry also marks the end of a list for MaxValidBaudrate.
            MyWriteBlockStruct.uchNumberOfMSWBaudrates = 0;
            for (int i = 0; i < MyWriteBlockStruct.ulMSWBaudrate.Length; i++)
                MyWriteBlockStruct.ulMSWBaudrate[i] = 0;

            MyWriteBlockStruct.uchNumberOfDSWBaudrates = 0;
            for (int i = 0; i < MyWriteBlockStruct.ulDSWBaudrate.Length; i++)
                MyWriteBlockStruct.ulDSWBaudrate[i] = 0;

            MyWriteBlockStruct.uchNumberOfDSTBaudrates = 0;
            for (int i = 0; i < MyWriteBlockStruct.ulDSTBaudrate.Length; i++)
                MyWriteBlockStruct.ulDSTBaudrate[i] = 0;

            // Default wait that the parameters can override. For example, 3 retries and a 500 ms
            // receive timeout give (3 + 3) * 500 = 3000 ms for both the erase delay and the
            // restart delay.
            uint ulDelay = (uint)(MyComStruct.numberOfRetries + 3) * MyComStruct.receiveTimeout;
            MyWriteBlockStruct.ulFLASHEraseDelay = ulDelay;
            MyWriteBlockStruct.ulMSWRestartDelay = ulDelay;

            // Default baud-change delay. The parameter named by chP27 in state 1 replaces it.
            MyWriteBlockStruct.ulBaudrateChangeDelay = 100;

            // Sync erase starts off and can be enabled only by the chH10 parameter. CSW sections
            // are rejected later unless it is on.
            MyWriteBlockStruct.bFLASHSyncErase = false;

            // Block headers
            byte[] chID25   = Unmask(0x1E, 0x3F, 0x06, 0x0B, 0x15, 0x06, 0x08, 0x03, 0x27, 0x4E, 0x45, 0x4A, 0x28);
            byte[] chID26   = Unmask(0x1E, 0x34, 0x06, 0x13, 0x15, 0x18, 0x59, 0x32);
            byte[] chID28   = Unmask(0x1E, 0x34, 0x06, 0x13, 0x15, 0x18, 0x58, 0x32);
            byte[] chID31   = Unmask(0x1E, 0x39, 0x11, 0x00, 0x11, 0x3D, 0x07, 0x09, 0x01, 0x6C, 0x46, 0x53, 0x10, 0x4C, 0x19, 0x33);
            byte[] chID39   = Unmask(0x1E, 0x3A, 0x02, 0x10, 0x14, 0x26, 0x08, 0x1B, 0x0B, 0x53, 0x7E);
            byte[] chID35   = Unmask(0x1E, 0x3C, 0x30, 0x32, 0x33, 0x1B, 0x07, 0x1B, 0x0B, 0x4E, 0x57, 0x78);
            byte[] chID29   = Unmask(0x1E, 0x35, 0x30, 0x32, 0x33, 0x1B, 0x07, 0x1B, 0x0B, 0x4E, 0x57, 0x78);
            // Matched only as a prefix of the header token. The characters after it carry the CSW
            // ID.
            byte[] chID40b1 = Unmask(0x1E, 0x3B, 0x30, 0x32, 0x33, 0x1B, 0x07, 0x1B, 0x0B, 0x4E, 0x57, 0x7A);
            byte[] chID30   = Unmask(0x1E, 0x3C, 0x30, 0x31, 0x33, 0x1B, 0x07, 0x1B, 0x0B, 0x4E, 0x57, 0x7A, 0x44, 0x7D);
            byte[] chID33   = Unmask(0x1E, 0x3C, 0x30, 0x31, 0x33, 0x1B, 0x07, 0x1B, 0x0B, 0x4E, 0x57, 0x7A, 0x47, 0x7D);

            // Parameter names
            byte[] chBIN    = Unmask(0x08, 0x31, 0x27);
            byte[] chP11    = Unmask(0x00, 0x3B, 0x36, 0x3A, 0x20, 0x3A);
            byte[] chP12    = Unmask(0x08, 0x2B, 0x34, 0x3A, 0x20, 0x3A);
            byte[] chH11    = Unmask(0x08, 0x2B, 0x34, 0x3A, 0x3D, 0x15, 0x11, 0x22, 0x0B, 0x53, 0x50, 0x44, 0x12, 0x45, 0x64, 0x0B, 0x01, 0x47, 0x19, 0x0D);
            byte[] chH12    = Unmask(0x01, 0x34, 0x3C, 0x28, 0x11, 0x0C, 0x24, 0x0A, 0x1D, 0x53, 0x42, 0x42, 0x10, 0x6C, 0x4D, 0x00, 0x08, 0x54, 0x05);
            byte[] chH13    = Unmask(0x03, 0x34, 0x22, 0x36, 0x38, 0x24, 0x08, 0x1D, 0x1A, 0x49, 0x42, 0x49, 0x30, 0x52, 0x49, 0x1D, 0x0A);
            byte[] chH10    = Unmask(0x03, 0x34, 0x22, 0x36, 0x38, 0x27, 0x10, 0x01, 0x0D, 0x65, 0x51, 0x44, 0x06, 0x45);
            byte[] chEXE    = Unmask(0x11, 0x0A, 0x16, 0x00);
            byte[] chP23    = Unmask(0x03, 0x34, 0x22, 0x36, 0x38, 0x26, 0x0C, 0x1F, 0x1C, 0x4F, 0x44, 0x57, 0x14, 0x4D, 0x78, 0x39);
            byte[] chP24    = Unmask(0x03, 0x34, 0x22, 0x36, 0x38, 0x31, 0x1B, 0x0E, 0x1D, 0x45, 0x67, 0x40, 0x19, 0x41, 0x51);
            byte[] chP25    = Unmask(0x03, 0x34, 0x22, 0x36, 0x38, 0x37, 0x01, 0x0A, 0x0D, 0x4B, 0x50, 0x50, 0x18, 0x63, 0x49,
                                     0x02, 0x0C, 0x55, 0x01, 0x04, 0x07, 0x1A, 0x0E, 0x09, 0x21, 0x45, 0x0D, 0x17, 0x18);
            byte[] chP26    = Unmask(0x08, 0x2B, 0x34, 0x37, 0x15, 0x07, 0x1D, 0x0E, 0x1C, 0x54, 0x67, 0x40, 0x19, 0x41, 0x51);
            byte[] chP27    = Unmask(0x07, 0x19, 0x16, 0x01, 0x02, 0x15, 0x1D, 0x0A, 0x2D, 0x48, 0x42, 0x4B, 0x12, 0x45, 0x6C, 0x0B, 0x03, 0x41, 0x14);
            byte[] chP28    = Unmask(0x00, 0x3D, 0x33, 0x37, 0x3F, 0x39, 0x24, 0x0E, 0x1D, 0x54, 0x46, 0x57, 0x25, 0x77);
            byte[] chP29    = Unmask(0x04, 0x0A, 0x06, 0x04, 0x39, 0x10);
            byte[] chP30    = Unmask(0x04, 0x0A, 0x06, 0x04, 0x23, 0x00, 0x08, 0x1D, 0x1A, 0x61, 0x47, 0x41, 0x07, 0x45, 0x5B, 0x1D);
            byte[] chP31    = Unmask(0x04, 0x0A, 0x06, 0x04, 0x35, 0x1A, 0x0D, 0x2E, 0x0A, 0x44, 0x51, 0x40, 0x06, 0x53);
            byte[] chP32    = Unmask(0x04, 0x0A, 0x06, 0x04, 0x22, 0x23, 0x39, 0x38, 0x2F, 0x44, 0x47, 0x57, 0x10, 0x53, 0x5B);
            // These three list names are recognized only in state 8. They fill the DSW, MSW and
            // DST lists in that order.
            byte[] chBAUDRATES     = Unmask(0x01, 0x2B, 0x34);
            byte[] chBAUDRATES_MSW = Unmask(0x08, 0x2B, 0x34);
            byte[] chBAUDRATES_DST = Unmask(0x01, 0x2B, 0x37);

            // '\r' lets CRLF files tokenize like LF files. '\x00' makes the zero padding of the
            // fixed-size row buffer vanish as an empty delimiter.
            char[] cTok = new char[] { ' ', ',', '\t', '\r', '\x00' };
            // -1 means no known section. Headers set it to 0–9, and an unrecognized header sets it
            // back to -1, so records and parameters are ignored until the next known header.
            int nOperationState = -1;
            int j;
            uint ulValue;
            byte uchDownloaderRet;
            ReturnCode uchRet;
            int rowStart = 0;
            // The loop handles only rows ended by '\n'. Any text after the last '\n' is looked at
            // only by the truncation check after the loop.
            int rowEnd = Array.IndexOf(pMyBlock, (byte)'\n', rowStart);

            while (rowEnd != -1) {

                // Empty rows are skipped before the length check and are not added to m_rowStates.
                if (rowEnd == rowStart) {

                    rowStart = rowEnd + 1;
                    rowEnd = Array.IndexOf(pMyBlock, (byte)'\n', rowStart);

                    continue;

                }

                // The length includes any trailing '\r', because it is measured before tokenizing.
                if (rowEnd - rowStart > MaxIntelHexRow)
                {
                    m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                    return ReturnCode.PARAMETER_OOB;
                }

                // A new buffer for each row, so no bytes from a longer earlier row remain past
                // this row's end.
                byte[] pNewRow = new byte[MaxIntelHexRow];
                Array.Copy(pMyBlock, rowStart, pNewRow, 0, rowEnd - rowStart);

                // Bytes are turned into characters one for one through Latin-1, and empty tokens
                // are dropped. A row of only spaces, tabs or commas therefore yields no entries.
                string[] entries = pNewRow.ToLatin1String().Split(cTok, StringSplitOptions.RemoveEmptyEntries);
                // At least 300 slots. Slots past the token count stay null, and i, counted below,
                // is the number actually filled.
                byte[][] pFields = new byte[Math.Max(300, entries.Length)][];
                /* Get number of tokens passed to us */
                int i = 0;

                // Whitespace-only rows are skipped in the same way as empty rows and are not
                // recorded in m_rowStates.
                if (entries.Length == 0) {

                    rowStart = rowEnd + 1;
                    rowEnd = Array.IndexOf(pMyBlock, (byte)'\n', rowStart);

                    continue;

                }

                foreach (string pLine in entries)
                {
                    pFields[i++] = pLine.ToCharArray().Select(x => (byte)x).ToArray();
                }

                // Only the first token is kept as text. A data record is handed to the loaders as
                // this token, so a record must not contain a space, comma or tab.
                string pLineTemp = pFields[0].ToLatin1String();

                // The first character of the first token picks the row kind: '#' comment, ':' data
                // record, '[' header, anything else a parameter or tag row.
                if (pFields[0][0] == '#')
                {
                    // Comment row
                }
                else if (pFields[0][0] == ':') //Data record
                {
                    // Snapshot of the running total, so the bytes this single record adds can be
                    // counted as work.
                    uint lastPrNumberOfData;
                    lastPrNumberOfData = ulNumberOfData;
                    // Records count only in states 4, 5, 6, 7 and 9. In states 0–3, 8 and -1 they
                    // are ignored without error.
                    switch (nOperationState)
                    {

                        case 4: //BOOTLOADER operations
                            // The loader's return value: 0 means accepted, 1 means the loader is
                            // full (BLOCK_TOO_LONG), and any other value ends Parse with code 255.
                            uchDownloaderRet = MyDownloader.PutIntelhexLine(pLineTemp, ref ulNumberOfData);
                            m_progress.IncrementWorkTotal(StepType.BOOTLOADER_WRITE, (ulNumberOfData - lastPrNumberOfData), 1);

                            if (uchDownloaderRet != 0) {

                                if (uchDownloaderRet == 1) {

                                    m_progress.EndFail(ReturnCode.BLOCK_TOO_LONG);

                                    return ReturnCode.BLOCK_TOO_LONG;
                                }

                                // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                m_progress.EndFail((ReturnCode)255);

                                log.Error("M8002 C0001");

                                return (ReturnCode)255;
                            }

                            break;

                        case 5: // SOFTWARE operations
                            // The same 0/1/other convention as the loader case. Here 1 is reported
                            // as SOFTWARE_TOO_LONG.
                            uchDownloaderRet = MySoftware.PutIntelhexLine(pLineTemp, ref ulNumberOfData);
                            m_progress.IncrementWorkTotal(StepType.ECU_SW_WRITE, (ulNumberOfData - lastPrNumberOfData), 1);
                            if (uchDownloaderRet != 0) {

                                if (uchDownloaderRet == 1) {
                                    m_progress.EndFail(ReturnCode.SOFTWARE_TOO_LONG);
                                    return ReturnCode.SOFTWARE_TOO_LONG;
                                }

                                // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                m_progress.EndFail((ReturnCode)255);
                                log.Error("M8002 C0002");

                                return (ReturnCode)255;
                            }

                            break;

                        // Both dataset content states feed the same Dataset and count toward the
                        // same DATASET_WRITE work total.
                        case 6: 
                        case 7: // DATASET ops
                            uchDownloaderRet = MyDataset.PutIntelhexLine(pLineTemp, ref ulNumberOfData);
                            m_progress.IncrementWorkTotal(StepType.DATASET_WRITE, (ulNumberOfData - lastPrNumberOfData), 1);
                            if (uchDownloaderRet != 0) {

                                if (uchDownloaderRet == 1) {
                                    m_progress.EndFail(ReturnCode.DATASET_TOO_LONG);
                                    return ReturnCode.DATASET_TOO_LONG;
                                }

                                // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                m_progress.EndFail((ReturnCode)255);
                                log.Error("M8002 C0003");

                                return (ReturnCode)255;
                            }

                            break;

                        case 9: // CSW write
                            // Goes to the CSW opened last. Progress work is keyed by that CSW's ID
                            // instead of 1, so each CSW has its own total.
                            uchDownloaderRet = MyCSW.PutIntelhexLine(pLineTemp, ref ulNumberOfData);
                            m_progress.IncrementWorkTotal(StepType.ECU_SW_CSW_WRITE, (ulNumberOfData - lastPrNumberOfData), MyCSW.GetId());
                            if (uchDownloaderRet != 0) {
                                if (uchDownloaderRet == 1) {
                                    m_progress.EndFail(ReturnCode.SOFTWARE_TOO_LONG);
                                    return ReturnCode.SOFTWARE_TOO_LONG;

                                }

                                // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                m_progress.EndFail((ReturnCode)255);

                                log.Error("M8002 C0002");
                                return (ReturnCode)255;
                            }

                            break;

                        default:
                            break;
                    } // switch

                }
                else if (pFields[0][0] == '[') // <- New block
                {
                    // Each comparison ignores case and needs the whole first token to match,
                    // except the CSW header, which is compared as a prefix.
                    if (pFields[0].SequenceEqualIgnoreCase(chID25))
                    {
                        nOperationState = 0;
                    }
                    else if (pFields[0].SequenceEqualIgnoreCase(chID26))
                    {
                        nOperationState = 1;
                    }
                    else if (pFields[0].SequenceEqualIgnoreCase(chID28))
                    {
                        nOperationState = 2;
                    }
                    else if (pFields[0].SequenceEqualIgnoreCase(chID31))
                    {
                        nOperationState = 3;
                    }
                    else if (pFields[0].SequenceEqualIgnoreCase(chID35))
                    {
                        nOperationState = 4;
                        // Only one loader section is allowed. A second header ends Parse with
                        // DUPLICATED.
                        if (MyDownloader == null)
                        {
                            MyDownloader = new Downloader(MyWriteBlockStruct);
                        }
                        else
                        {
                            m_progress.EndFail(ReturnCode.DUPLICATED);
                            return ReturnCode.DUPLICATED;

                        }

                    }
                    else if (pFields[0].SequenceEqualIgnoreCase(chID29))
                    {
                        nOperationState = 5;
                        // Only one software section is allowed. A second header ends Parse with
                        // TOO_MANY_PACKETS.
                        if (MySoftware == null)
                        {
                            MySoftware = new Software(MyWriteBlockStruct);
                        }
                        else
                        {
                            m_progress.EndFail(ReturnCode.TOO_MANY_PACKETS);
                            return ReturnCode.TOO_MANY_PACKETS;
                        }

                    }
                    else if (pFields[0].Take(chID40b1.Length).ToArray().SequenceEqualIgnoreCase(chID40b1))
                    {
                        nOperationState = 9;

                        // Drops the prefix and the final character. A 15-byte token with the
                        // 12-byte prefix leaves 15 - 12 - 1 = 2 ID characters.
                        int lenOfCSWId = pFields[0].Length - chID40b1.Length - 1;

                        char[] szCSWId = new char[lenOfCSWId];
                        Array.Copy(pFields[0], chID40b1.Length, szCSWId, 0, lenOfCSWId);
                        // A non-numeric ID throws FormatException out of Parse instead of
                        // returning a ReturnCode.
                        int nCSWId = int.Parse(new string(szCSWId));

                        // IDs are limited to 1–255, so the byte casts used for SetId and the
                        // duplicate check lose nothing.
                        if (nCSWId < 1 || nCSWId > 255)
                        {
                            m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                            return ReturnCode.PARAMETER_OOB;
                        }

                        if (MyCSWList == null)
                        {
                            MyCSWList = new List<Software>();
                        }

                        // A CSW ID may appear only once. A repeat ends Parse with EXISTS.
                        if (MyCSWList.Any(x => x.GetId() == (byte)nCSWId))
                        {
                            m_progress.EndFail(ReturnCode.EXISTS);
                            return ReturnCode.EXISTS;
                        }

                        MyCSW = new Software(MyWriteBlockStruct);
                        MyCSW.SetId((byte)nCSWId);
                        MyCSWList.Add(MyCSW);

                        // Sorting builds a new list, but MyCSW still points to the CSW just added,
                        // so its records continue to reach it.
                        MyCSWList = MyCSWList.OrderBy(x => x.GetId()).ToList();

                    }
                    else if (pFields[0].SequenceEqualIgnoreCase(chID30))
                    {
                        nOperationState = 6;
                        // A second content_1 header ends Parse with FAILED. The Dataset is created
                        // only if the other content header has not already created it.
                        if (bDSTContent_1Found)
                        {
                            m_progress.EndFail(ReturnCode.FAILED);
                            return ReturnCode.FAILED;
                        }

                        bDSTContent_1Found = true;
                        if (MyDataset == null)
                        {
                            MyDataset = new Dataset(MyWriteBlockStruct);
                        }

                    }
                    else if (pFields[0].SequenceEqualIgnoreCase(chID33))
                    {
                        nOperationState = 7;
                        // A second content_2 header ends Parse with SIZE_NOT_SET. It shares the
                        // Dataset with content_1.
                        if (bDSTContent_2Found)
                        {
                            m_progress.EndFail(ReturnCode.SIZE_NOT_SET);
                            return ReturnCode.SIZE_NOT_SET;
                        }

                        bDSTContent_2Found = true;
                        if (MyDataset == null)
                        {
                            MyDataset = new Dataset(MyWriteBlockStruct);
                        }

                    }
                    else if (bcanChangeBaud && pFields[0].SequenceEqualIgnoreCase(chID39))
                    { // Baud rate block
                        nOperationState = 8;
                    }
                    else
                    {
                        // With state -1, data records and parameters are skipped until a known
                        // header appears.
                        nOperationState = -1; // Unknown block for station
                    }

                }
                else // <- Parameters block
                {

                    // A parameter row needs '=' as its own token, as in "NAME = VALUE".
                    // "NAME=VALUE" is one token, so it falls to the compressed-tag branch and is
                    // ignored.
                    if (i >= 3 && pFields[1][0] == '=')
                    { // Check for "="
                        // The state decides which parameter names are recognized. Unknown names in
                        // a known state are ignored without error.
                        switch (nOperationState)
                        {
                            case 0:
                                if (pFields[0].SequenceEqualIgnoreCase(chBIN))
                                {
                                    // Parsed as decimal. A value above 255 throws
                                    // OverflowException out of Parse.
                                    MyWriteBlockStruct.uchMID = byte.Parse(new string(pFields[2].Select(x => (char)x).ToArray()));
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP11))
                                {
                                    // The value may not be longer than the part-number array.
                                    // Array.Copy writes only the value's bytes, and the rest of
                                    // chECU_PN keeps its earlier contents.
                                    if (pFields[2].Length > MyWriteBlockStruct.chECU_PN.Length)
                                    {
                                        m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                                        return ReturnCode.PARAMETER_OOB;
                                    }
                                    Array.Copy(pFields[2], MyWriteBlockStruct.chECU_PN, pFields[2].Length);
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP12))
                                {
                                    // The same length rule and partial copy as the ECU part
                                    // number, applied to chMSW_PN.
                                    if (pFields[2].Length > MyWriteBlockStruct.chMSW_PN.Length)
                                    {
                                        m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                                        return ReturnCode.PARAMETER_OOB;
                                    }
                                    Array.Copy(pFields[2], MyWriteBlockStruct.chMSW_PN, pFields[2].Length);
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chH11))
                                {
                                    MyWriteBlockStruct.uchMSW_MaxMessageLength = byte.Parse(new string(pFields[2].Select(x => (char)x).ToArray()));
                                }
                                break;

                            case 1:
                                if (pFields[0].SequenceEqualIgnoreCase(chH12))
                                {
                                    MyWriteBlockStruct.uchDL_MaxMessageLength = byte.Parse(new string(pFields[2].Select(x => (char)x).ToArray()));
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chH13))
                                {
                                    // The flag is set only when the value equals chEXE, ignoring
                                    // case. Any other value clears it.
                                    if (pFields[2].SequenceEqualIgnoreCase(chEXE))
                                    {
                                        MyWriteBlockStruct.bFLASHPartialErase = true;
                                    }
                                    else
                                    {
                                        MyWriteBlockStruct.bFLASHPartialErase = false;
                                    }
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chH10))
                                {
                                    // This flag controls several later steps: CSW acceptance, the
                                    // erase message type, and whether the erase runs before the
                                    // software write or inside it.
                                    if (pFields[2].SequenceEqualIgnoreCase(chEXE))
                                    {
                                        MyWriteBlockStruct.bFLASHSyncErase = true;
                                    }
                                    else
                                    {
                                        MyWriteBlockStruct.bFLASHSyncErase = false;
                                    }
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP23))
                                {
                                    // Parsed as hex and split into two bytes. For example, 1234
                                    // gives PWL 0x34 and PWH 0x12; bits above 16 are dropped.
                                    ulValue = uint.Parse(new string(pFields[2].Select(x => (char)x).ToArray()), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    MyWriteBlockStruct.uchFLASHReprogramPWL = (byte)((ulValue) & 0xFF);
                                    MyWriteBlockStruct.uchFLASHReprogramPWH = (byte)((ulValue & 0xFF00) >> 8);
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP24))
                                {
                                    // Parsed as decimal and replaces the default erase delay
                                    // computed above. The value is used both as a sleep time and
                                    // as extra receive timeout.
                                    MyWriteBlockStruct.ulFLASHEraseDelay = uint.Parse(new string(pFields[2].Select(x => (char)x).ToArray()));
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP25))
                                {
                                    // Becomes the receive timeout in SendDownloadComplete. There
                                    // is no default, so it stays whatever the struct held if the
                                    // parameter is absent.
                                    MyWriteBlockStruct.ulFLASHChecksumCalculationDelay = uint.Parse(new string(pFields[2].Select(x => (char)x).ToArray()));
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP26))
                                {
                                    MyWriteBlockStruct.ulMSWRestartDelay = uint.Parse(new string(pFields[2].Select(x => (char)x).ToArray()));
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP27))
                                {
                                    MyWriteBlockStruct.ulBaudrateChangeDelay = uint.Parse(new string(pFields[2].Select(x => (char)x).ToArray()));
                                }
                                break;

                            case 2:
                                if (pFields[0].SequenceEqualIgnoreCase(chP28))
                                {
                                    // The same hex split as the flash password. LoginMasterEEPROM
                                    // sends these two bytes.
                                    ulValue = uint.Parse(new string(pFields[2].Select(x => (char)x).ToArray()), System.Globalization.NumberStyles.AllowHexSpecifier);
                                    MyWriteBlockStruct.uchEEPROMMasterPWL = (byte)((ulValue) & 0xFF);
                                    MyWriteBlockStruct.uchEEPROMMasterPWH = (byte)((ulValue & 0xFF00) >> 8);
                                }
                                break;

                            case 3:
                                if (pFields[0].SequenceEqualIgnoreCase(chP29))
                                {
                                    // Values start at token 2, so i - 2 is the value count. All
                                    // four area arrays must hold that many, because the count
                                    // becomes uchNumberOfAreas, which later indexes each of them.
                                    if (i - 2 > MyWriteBlockStruct.uchAreaId.Length ||
                                        i - 2 > MyWriteBlockStruct.uchAreaPWH.Length ||
                                        i - 2 > MyWriteBlockStruct.uchAreaPWL.Length ||
                                        i - 2 > MyWriteBlockStruct.ulAreaRWPWAdress.Length)
                                    {
                                        m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                                        return ReturnCode.PARAMETER_OOB;
                                    }
                                    MyWriteBlockStruct.uchNumberOfAreas = (byte)(i - 2);
                                    for (j = 2; j < i; j++)
                                    {
                                        // Area IDs are parsed as decimal and only the low byte is
                                        // kept, so 257 becomes 1.
                                        ulValue = uint.Parse(new string(pFields[j].Select(x => (char)x).ToArray()));
                                        MyWriteBlockStruct.uchAreaId[j - 2] = (byte)(ulValue & 0xFF);
                                    }
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP30))
                                {
                                    // Start addresses are hex, matched to area IDs by position.
                                    // Their count is not stored, so only uchNumberOfAreas from the
                                    // ID row bounds later use.
                                    if (i - 2 > MyWriteBlockStruct.ulAreaStartAdress.Length)
                                    {
                                        m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                                        return ReturnCode.PARAMETER_OOB;
                                    }
                                    for (j = 2; j < i; j++)
                                    {
                                        ulValue = uint.Parse(new string(pFields[j].Select(x => (char)x).ToArray()), System.Globalization.NumberStyles.AllowHexSpecifier);
                                        MyWriteBlockStruct.ulAreaStartAdress[j - 2] = ulValue;
                                    }

                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP31))
                                {
                                    if (i - 2 > MyWriteBlockStruct.ulAreaEndAdress.Length)
                                    {
                                        m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                                        return ReturnCode.PARAMETER_OOB;
                                    }
                                    for (j = 2; j < i; j++)
                                    {
                                        ulValue = uint.Parse(new string(pFields[j].Select(x => (char)x).ToArray()), System.Globalization.NumberStyles.AllowHexSpecifier);
                                        MyWriteBlockStruct.ulAreaEndAdress[j - 2] = ulValue;

                                    }

                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chP32))
                                {
                                    // Hex addresses that ReadAreaPasswords sends, one per area, to
                                    // fetch each area's password.
                                    if (i - 2 > MyWriteBlockStruct.ulAreaRWPWAdress.Length)
                                    {
                                        m_progress.EndFail(ReturnCode.PARAMETER_OOB);
                                        return ReturnCode.PARAMETER_OOB;
                                    }
                                    for (j = 2; j < i; j++)
                                    {
                                        ulValue = uint.Parse(new string(pFields[j].Select(x => (char)x).ToArray()), System.Globalization.NumberStyles.AllowHexSpecifier);
                                        MyWriteBlockStruct.ulAreaRWPWAdress[j - 2] = ulValue;
                                    }

                                }
                                break;
                            case 8: // Baud rate lists
                                if (pFields[0].SequenceEqualIgnoreCase(chBAUDRATES))
                                {
                                    // The count is capped at 6, and j < 8 stops reading after six
                                    // values. Eight listed rates store the first six and ignore
                                    // the rest. An invalid rate returns INVALID_PARAM directly.
                                    MyWriteBlockStruct.uchNumberOfDSWBaudrates = (byte)(i - 2);
                                    if (MyWriteBlockStruct.uchNumberOfDSWBaudrates > 6)
                                    {
                                        MyWriteBlockStruct.uchNumberOfDSWBaudrates = 6;
                                    }

                                    for (j = 2; j < i && j < 8; j++)
                                    {
                                        ulValue = uint.Parse(new string(pFields[j].Select(x => (char)x).ToArray()));
                                        if (CBaudrate.IsValidBaudrate(ulValue))
                                        {
                                            MyWriteBlockStruct.ulDSWBaudrate[j - 2] = ulValue;
                                        }
                                        else
                                        {
                                            return ReturnCode.INVALID_PARAM;
                                        }
                                    }
                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chBAUDRATES_MSW))
                                {
                                    // The same cap-at-six rule for the MSW list, which
                                    // ChooseValidBaudrates turns into ulChosenMSWBaudRate.
                                    MyWriteBlockStruct.uchNumberOfMSWBaudrates = (byte)(i - 2);
                                    if (MyWriteBlockStruct.uchNumberOfMSWBaudrates > 6)
                                    {
                                        MyWriteBlockStruct.uchNumberOfMSWBaudrates = 6;
                                    }

                                    for (j = 2; j < i && j < 8; j++)
                                    {
                                        ulValue = uint.Parse(new string(pFields[j].Select(x => (char)x).ToArray()));
                                        if (CBaudrate.IsValidBaudrate(ulValue))
                                        {
                                            MyWriteBlockStruct.ulMSWBaudrate[j - 2] = ulValue;
                                        }
                                        else
                                        {
                                            return ReturnCode.INVALID_PARAM;
                                        }

                                    }

                                }
                                else if (pFields[0].SequenceEqualIgnoreCase(chBAUDRATES_DST))
                                {
                                    // The same cap-at-six rule for the DST list, which sets the
                                    // rate used while writing datasets.
                                    MyWriteBlockStruct.uchNumberOfDSTBaudrates = (byte)(i - 2);
                                    if (MyWriteBlockStruct.uchNumberOfDSTBaudrates > 6)
                                    {
                                        MyWriteBlockStruct.uchNumberOfDSTBaudrates = 6;
                                    }

                                    for (j = 2; j < i && j < 8; j++)
                                    {
                                        ulValue = uint.Parse(new string(pFields[j].Select(x => (char)x).ToArray()));
                                        if (CBaudrate.IsValidBaudrate(ulValue))
                                        {
                                            MyWriteBlockStruct.ulDSTBaudrate[j - 2] = ulValue;
                                        }
                                        else
                                        {
                                            return ReturnCode.INVALID_PARAM;
                                        }

                                    }

                                }
                                break;
                            default:
                                break;
                        } // switch
                    }
                    else
                    {
                        // Outside parameter rows, the compressed tag is the only text recognized.
                        // It acts only in the software and CSW states, and other rows are ignored.
                        if (pLineTemp.Equals(COMPRESSED_TAG, StringComparison.CurrentCultureIgnoreCase))
                        {
                            switch (nOperationState)
                            {
                                case 5:
                                    MySoftware.SetCompressed(true);
                                    break;
                                case 9:
                                    MyCSW.SetCompressed(true);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                }

                // Stores the row span with the state in force after the row, so a header row is
                // recorded with the state it opens.
                m_rowStates.Add((rowStart, rowEnd, nOperationState));
                rowStart = rowEnd + 1;
                rowEnd = Array.IndexOf(pMyBlock, (byte)'\n', rowStart);

            } // while

            // A file that ends in a data record with no newline is rejected. For example, a last
            // row ":10..." without '\n' gives TRUNCATED, while other unterminated text is ignored.
            if (rowStart < pMyBlock.Length && pMyBlock[rowStart] == ':')
            {
                m_progress.EndFail(ReturnCode.TRUNCATED);
                return ReturnCode.TRUNCATED;
            }

            /**********************************************| CSW sanity check |***********************************/
            if (MyCSWList != null && MyCSWList.Count != 0 && !MyWriteBlockStruct.bFLASHSyncErase)
            {
                m_progress.EndFail(ReturnCode.NOT_SET);
                return ReturnCode.NOT_SET;
            }
            if (MyCSWList != null)
            {
                uint ulSWStart = 0, ulSWEnd = 0;
                // Without a software section both software limits stay 0, so the overlap test
                // checks each CSW against the single address 0.
                if (MySoftware != null)
                {
                    MySoftware.GetLimits(out ulSWStart, out ulSWEnd);
                    if (MySoftware.IsCompressed())
                    {
                        ulSWStart -= COMPRESSION_OFFSET;
                        ulSWEnd -= COMPRESSION_OFFSET;
                    }
                }
                // uint.MaxValue stands for "no previous CSW", so both ordering checks are skipped
                // for the first list entry.
                uint ulMaxAddr = uint.MaxValue;
                uint ulMaxEnd = 0;
                foreach (Software pCurrentCSW in MyCSWList)
                {
                    uint ulStart, ulEnd;
                    pCurrentCSW.GetLimits(out ulStart, out ulEnd);
                    if (pCurrentCSW.IsCompressed())
                    {
                        ulStart -= COMPRESSION_OFFSET;
                        ulEnd -= COMPRESSION_OFFSET;
                    }

                    // A CSW that shares any address with the software range is rejected, including
                    // one that fully encloses the software.
                    if (ulStart <= ulSWEnd && ulSWStart <= ulEnd)
                    {
                        // Overlaps with SW!
                        m_progress.EndFail(ReturnCode.INTERNAL_ERROR);
                        return ReturnCode.INTERNAL_ERROR;
                    }

                    // Because the list is in ID order, CSWs must also ascend in start address. If
                    // ID 1 starts at 0x2000 and ID 2 at 0x1000, Parse returns EXCEEDed.
                    if (ulStart <= ulMaxAddr && ulMaxAddr < uint.MaxValue)
                    {
                        // Overlaps with previous CSW
                        m_progress.EndFail(ReturnCode.EXCEEDed);
                        return ReturnCode.EXCEEDed;
                    }
                    // The next CSW must begin after the previous one ends. With ID 1 at
                    // 0x1000–0x1FFF, ID 2 starting at 0x1800 returns TOO_MANY_PARAMS, while a
                    // start of 0x2000 passes.
                    if (ulStart <= ulMaxEnd && ulMaxAddr < uint.MaxValue)
                    {
                        // Address 1 before address 2 - error!
                        m_progress.EndFail(ReturnCode.TOO_MANY_PARAMS);
                        return ReturnCode.TOO_MANY_PARAMS;
                    }
                    // Keeps only the previous CSW's range, which is enough because the address
                    // order is checked pair by pair.
                    ulMaxAddr = ulStart;
                    ulMaxEnd = ulEnd;
                }
            }

            // The progress object checks the work steps registered while parsing. A rejected
            // sequence fails here, before any port traffic.
            uchRet = m_progress.ValidateSequence();
            if (uchRet != ReturnCode.OK)
            {
                m_progress.EndFail(uchRet);
                return uchRet;
            }

            // A check of the block ends here, before the port is used.
            if (!bStartWrite)
            {
                // Validation-only mode. Nothing has been sent, and the background task is not
                // started.
                return ReturnCode.OK;
            }

            // Lowers the station ceiling to the fastest rate at or below it that the port
            // supports, with 9600 as the last resort. For example, with a ceiling of 115200 that
            // is unsupported and 57600 supported, the result is 57600.
            if (!MyPort.IsBaudRateSupported(ulStationMaxBaudRate))
            {
                if (ulStationMaxBaudRate >= CBaudrate.APCI_BAUDRATE_57600 && MyPort.IsBaudRateSupported(CBaudrate.APCI_BAUDRATE_57600))
                {
                    ulStationMaxBaudRate = CBaudrate.APCI_BAUDRATE_57600;
                }
                else if (ulStationMaxBaudRate >= CBaudrate.APCI_BAUDRATE_38400 && MyPort.IsBaudRateSupported(CBaudrate.APCI_BAUDRATE_38400))
                {
                    ulStationMaxBaudRate = CBaudrate.APCI_BAUDRATE_38400;
                }
                else if (ulStationMaxBaudRate >= CBaudrate.APCI_BAUDRATE_19200 && MyPort.IsBaudRateSupported(CBaudrate.APCI_BAUDRATE_19200))
                {
                    ulStationMaxBaudRate = CBaudrate.APCI_BAUDRATE_19200;
                }
                else if (ulStationMaxBaudRate >= CBaudrate.APCI_BAUDRATE_14400 && MyPort.IsBaudRateSupported(CBaudrate.APCI_BAUDRATE_14400))
                {
                    ulStationMaxBaudRate = CBaudrate.APCI_BAUDRATE_14400;
                }
                else
                {
                    ulStationMaxBaudRate = CBaudrate.APCI_BAUDRATE_9600;
                }
            }

            // The download runs in the background and Parse returns OK at once. Callers poll
            // GetProgress until it stops returning IN_PROGRESS.
            Task.Run(() => { WriteblockThreadExFinally(this); });

            return ReturnCode.OK;

        }

        /**********************  Login Functions  *****************************************/

        private ReturnCode LoginForFLASHWrite()
        {

            // Logs in with mode 5 and the flash reprogram password bytes parsed in state 1. No
            // fingerprint is passed.
            return MyLogin.LoginECU(MyWriteBlockStruct.uchMID, 5, 0, MyWriteBlockStruct.uchFLASHReprogramPWH, MyWriteBlockStruct.uchFLASHReprogramPWL, MyComStruct, null, null);

        } //LoginForFLASHWrite

        /// <summary>
        /// Sends every loader message in turn and returns OK when the Downloader has none left.
        /// Each message is resent on no or wrong response up to numberOfRetries times. A busy or
        /// wrong-response round uses up one of numberOfRetries outer rounds. The result is
        /// ECU_WRONG_RESP once those rounds are spent.
        /// </summary>
        private ReturnCode WriteDownLoader() {

            ReturnCode uchCanRetWrite;
            byte uchReqRetry;
            byte uchRetriesDL;
            J1587ReceiveMessage pReceivedMessage = null;
            bool bByPass;
            // The filter type numbers 9 and 226 equal the 0x09 acknowledge and 0xE2 busy replies
            // handled in the switch below.
            J1587Common.MailboxFilter ackFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)9, (ushort)9999);
            J1587Common.MailboxFilter busyFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)226, (ushort)9999);

            do {

                if (!MyDownloader.GetNextMessage(out J1587SendMessage message)) {

                    return ReturnCode.OK;
                }

                bByPass = false;

                // The outer counter carries across messages in the do-while. Once it reaches zero
                // the do-while ends, even though more messages may remain.
                for (uchRetriesDL = MyComStruct.numberOfRetries; !bByPass && uchRetriesDL > 0;) {

                    uchCanRetWrite = ReturnCode.ECU_NO_RESPONSE;
                    for (uchReqRetry = MyComStruct.numberOfRetries;
                        (uchCanRetWrite == ReturnCode.ECU_NO_RESPONSE || uchCanRetWrite == ReturnCode.ECU_WRONG_RESP) &&
                        uchReqRetry > 0; --uchReqRetry) {

                        // Waits for up to two messages that match the acknowledge or busy filters,
                        // within receiveTimeout.
                        uchCanRetWrite = MyPort.SendReceive(message,
                                                                        MyComStruct.sendTimeout,
                                                                        new J1587Common.MailboxFilter[2] { ackFilter, busyFilter }.Select(f => f.filter).ToArray(),
                                                                        2,
                                                                        MyComStruct.receiveTimeout,
                                                                        out pReceivedMessage);

                        // Reports the message type and address bytes. The last argument marks
                        // every send after the first try as a retry.
                        if (m_progress.IsActive()) {
                            m_progress.MessageSent(message.MessageData[4], // type
                                message.MessageData[6],
                                message.MessageData[7],
                                message.MessageData[8],
                                (uchReqRetry < MyComStruct.numberOfRetries));
                        }


                    }

                    switch (uchCanRetWrite) {

                        case ReturnCode.OK:

                            switch (pReceivedMessage.Message[4])
                            {
                                case 0x09:
                                    // Byte 3 holds the message length, and four of those bytes are
                                    // not payload. A length of 20 counts as 16 programmed bytes.
                                    ulNumberOfDataProgrammed += message.MessageData[3] - 4u;
                                    if (m_progress.IsActive()) {
                                        m_progress.IncrementWorkDone(message.MessageData[3] - 4u);
                                    }
                                    bByPass = true;
                                    break;

                                // On busy the same message is sent again in the next outer round,
                                // which uses up one round.
                                case 0xE2: /* Busy */ 
                                    uchRetriesDL--;
                                    break;

                                default:
                                    log.Error("M8004 C0001", pReceivedMessage.Message.ElementAtOrDefault(4));

                                    // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                    return (ReturnCode)255;

                            }

                            break;

                        case ReturnCode.ECU_WRONG_RESP: /* And nothing else */ 
                            uchRetriesDL--;
                            break;

                        default:
                            // Any other port result, such as a timeout after all resends, ends the
                            // loader write with that code.
                            return uchCanRetWrite;

                    }

                } // for

            } while (uchRetriesDL != 0) ;

            // Reached only when the outer rounds ran out on busy or wrong replies.
            return ReturnCode.ECU_WRONG_RESP;
        } //WriteDownLoader

        /// <summary>
        /// Tells the ECU the loader range is complete and reads its verdict. A 0xD7 reply whose
        /// byte 5 is 1 means OK, any other byte 5 gives INTERNAL_ONLY04, a busy reply left after
        /// the retries gives BUSY, and other port results pass through.
        /// </summary>
        private ReturnCode SendDownloadComplete() {

            ReturnCode uchCanRetDLComp;
            byte uchReqRetry;
            J1587ReceiveMessage pReceivedMessage = new J1587ReceiveMessage();
            uint ulStartAddr;
            uint ulEndAddr;
            J1587Common.MailboxFilter downloadCompleteFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)215, (ushort)9999);
            J1587Common.MailboxFilter busyFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)226, (ushort)9999);
            J1587Common.MailboxFilter[] filters = new J1587Common.MailboxFilter[2] { downloadCompleteFilter, busyFilter };

            // Only the low 16 bits of each limit are sent, high byte first. A start of 0x1234
            // becomes 0x12, 0x34.
            MyDownloader.GetLimits(out ulStartAddr, out ulEndAddr);
            J1587SendMessage message = new J1587SendMessage(new byte[] { Defines.PCMD_TESTER, Defines.BID_ACTECU, MyWriteBlockStruct.uchMID, 5, 88, 
                (byte) ((ulStartAddr & 0xFF00) >> 8), (byte) (ulStartAddr & 0xFF), 
                (byte) ((ulEndAddr & 0xFF00) >> 8), (byte) (ulEndAddr & 0xFF) }, (byte) 1);
            uchCanRetDLComp = ReturnCode.ECU_NO_RESPONSE;
            // Unlike the other retry loops, this one also resends when the ECU answered OK but
            // with a busy (0xE2) reply.
            for (uchReqRetry = MyComStruct.numberOfRetries;
                (uchCanRetDLComp == ReturnCode.ECU_NO_RESPONSE || uchCanRetDLComp == ReturnCode.ECU_WRONG_RESP || uchCanRetDLComp == ReturnCode.OK && pReceivedMessage.Message[4] == 0xE2) &&  
                uchReqRetry > 0; --uchReqRetry) {


                if (m_progress.IsActive()) {
                    m_progress.UpdateWorkDone();
                    if (uchReqRetry < MyComStruct.numberOfRetries) {
                        m_progress.Retry();
                    }
                }

                // Waits for the checksum-calculation delay instead of the normal receive timeout,
                // to give the ECU time to check the image.
                uchCanRetDLComp = MyPort.SendReceive(    message, MyComStruct.sendTimeout, 
                    filters.Select(f=> f.filter).ToArray(), 2, 
                    MyWriteBlockStruct.ulFLASHChecksumCalculationDelay, out pReceivedMessage);

                if (m_progress.IsActive()) {
                    m_progress.MessageSent(message.MessageData[4],// type
                        (uchReqRetry < MyComStruct.numberOfRetries));

                }


            } //for


            if (uchCanRetDLComp == ReturnCode.OK) {
                switch (pReceivedMessage.Message[4]) {
                    case 0xD7: /* Download complete message */ 
                        // Byte 5 of the completion reply carries the verdict. Only 1 counts as
                        // success.
                        if (pReceivedMessage.Message[5] == 1) {
                            // SW OK! 
                            return ReturnCode.OK;
                        }
                        return ReturnCode.INTERNAL_ONLY04;

                    case 0xE2:
                        return ReturnCode.BUSY;

                    default:
                        log.Error("M8005 C0001", pReceivedMessage.Message.ElementAtOrDefault(4));

                        // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                        return (ReturnCode)255;
                }
            }

            // Unknown ECU, No ECU response or possibly remote error reply
            return uchCanRetDLComp;
        } //SendDownloadComplete

        /// <summary>
        /// Sends every message of a software or CSW image and returns OK when none remain. Retries
        /// follow the same two-level scheme as WriteDownLoader. When the progress time step uses
        /// remaining work, resends are limited by that remaining work instead of the count. A 0xD7
        /// reply during the transfer is treated as an error verdict.
        /// </summary>
        private ReturnCode WriteSoftware(Software pSoftware) {

            bool bByPass;
            ReturnCode uchCanRetWrite;
            byte uchReqRetry;
            byte uchRetriesDL;
            J1587ReceiveMessage pReceivedMessage = null;
            // Marks the first acknowledged frame, which advances the progress step once when erase
            // is not done during the write.
            bool bFirst275Frame = true;
            J1587Common.MailboxFilter ackFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)9, (ushort)9999);
            J1587Common.MailboxFilter downloadCompleteFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)215, (ushort)9999);
            J1587Common.MailboxFilter busyFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)226, (ushort)9999);
            // Three reply types are accepted here: acknowledge, download complete and busy.
            J1587Common.MailboxFilter.Filter[] filterList = new J1587Common.MailboxFilter[] { ackFilter, downloadCompleteFilter, busyFilter }.Select(f => f.filter).ToArray();
            do {

                if (!pSoftware.GetNextMessage(out J1587SendMessage message)) {

                    return ReturnCode.OK;
                }
 
                bByPass = false;
                // Counts sends of the current message, so only the second and later sends are
                // reported as retries.
                uint cntMessage = 0;
 
                for (uchRetriesDL = MyComStruct.numberOfRetries; !bByPass && uchRetriesDL > 0;) {

                    uchCanRetWrite = ReturnCode.ECU_NO_RESPONSE;
                    for (uchReqRetry = MyComStruct.numberOfRetries;
                        (uchCanRetWrite == ReturnCode.ECU_NO_RESPONSE || uchCanRetWrite == ReturnCode.ECU_WRONG_RESP) &&
                        uchReqRetry > 0; ) {

                        if (m_progress.IsActive() && m_progress.IsTimeStepActive()) {
                            m_progress.UpdateWorkDone();

                            // In remaining-work mode uchReqRetry is not decremented, so resending
                            // continues until a reply arrives or progress reports no remaining
                            // work.
                            if (m_progress.UseRemainingWork()) {
                                if (m_progress.GetRemainingWork() == 0) {
                                    // Break out if useRemainingWork is set and all data has
                                    // been transferred
                                    uchReqRetry = 0;
                                }
                            } else {
                                // Outside that mode each send uses one retry, and a retry is
                                // recorded once the step's planned work is used up.
                                --uchReqRetry;
                                if (m_progress.GetRemainingWork() == 0) {
                                    // Registrer retry
                                    m_progress.Retry();
                                }
                            }
                        } else {
                            --uchReqRetry;
                        }

                        // Waits for up to three matching messages within receiveTimeout.
                        uchCanRetWrite = MyPort.SendReceive(message,
                            MyComStruct.sendTimeout,
                            filterList,
                            3,
                            MyComStruct.receiveTimeout,
                            out pReceivedMessage);

                        if (m_progress.IsActive()) {
                            // Register error message sent
                            m_progress.MessageSent(message.MessageData[4], // type
                                message.MessageData[5], // no
                                message.MessageData[6], // oh
                                message.MessageData[7], // ol
                                (cntMessage++) != 0);

                            //Update time in this stage once
                            m_progress.UpdateWorkDone();
                        }

                    } // for


                    switch (uchCanRetWrite) {

                        case ReturnCode.OK:
                            switch (pReceivedMessage.Message[4]) {

                                case 0x09:
                                    if (m_progress.IsActive() && bFirst275Frame) {
                                        // Use last block of data as remaining work to do if not memory erase is required
                                        if (!MyWriteBlockStruct.bFLASHSyncErase) {
                                            // Without sync erase, the first acknowledgement ends
                                            // the preceding step, so progress moves on to the
                                            // write step here.
                                            m_progress.MoveToNextStep();
                                        }
                                        bFirst275Frame = false;
                                    }

                                    // Missing 4 missing plus the message etiquette
                                    if (message.MessageData[4] == 0x4F) {
                                        // Type 0x4F frames carry four non-payload bytes and other
                                        // frames carry three. A length of 20 counts as 16 or 17
                                        // bytes.
                                        ulNumberOfDataProgrammed += message.MessageData[3] - 4u;
                                        if (m_progress.IsActive()) {
                                            m_progress.IncrementWorkDone(message.MessageData[3] - 4u);
                                        }
                                    } else {
                                        // Missing 3, only message etiquette
                                        ulNumberOfDataProgrammed += message.MessageData[3] - 3u;
                                        if (m_progress.IsActive()) {
                                            m_progress.IncrementWorkDone(message.MessageData[3] - 3u);
                                        }
                                    }

                                    bByPass = true;
                                    break;

                                case 0xE2: /* Busy */ 
                                    // Busy handling mirrors the inner loop. In remaining-work mode
                                    // the outer rounds end only when the remaining work reaches
                                    // zero; otherwise each busy reply uses one round.
                                    if (m_progress.IsActive() && m_progress.IsTimeStepActive()) {
                                        m_progress.UpdateWorkDone();

                                        if (m_progress.UseRemainingWork()) {
                                            if (m_progress.GetRemainingWork() == 0) {
                                                // Break out if useRemainingWork is set and all data has
                                                // been transferred
                                                uchRetriesDL = 0;
                                            }
                                        } else {
                                            --uchRetriesDL;
                                            if (m_progress.GetRemainingWork() == 0) {
                                                // Registrer retry
                                                m_progress.Retry();
                                            }
                                        }
                                    } else {
                                        --uchRetriesDL;
                                    }

                                    break;

                                case 0xD7: /* Download complete message (Error!) */ 
                                    // SW NOT OK or PW not enabled!
                                    if (pReceivedMessage.Message[5] == 3) {
                                        // Byte 5 of a mid-transfer completion reply picks the
                                        // error: 3 gives CHECKSUM_COMPARE, 2 gives FILE_VERSION,
                                        // and any other value gives CRC_ERROR.
                                        return ReturnCode.CHECKSUM_COMPARE;
                                    }

                                    if (pReceivedMessage.Message[5] == 2) {
                                        return ReturnCode.FILE_VERSION;
                                    }

                                    return ReturnCode.CRC_ERROR;

                                default:
                                    log.Error("M8006 C0001", pReceivedMessage?.Message[4] ?? 0);

                                    // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                    return (ReturnCode)255;

                            }

                            break;

                        case ReturnCode.ECU_WRONG_RESP: /* And nothing else */ 
                            --uchRetriesDL;
                            break;

                        default:
                            return uchCanRetWrite;

                    }

                }
            } while (uchRetriesDL != 0) ;

            // Reached only when the outer rounds ran out on busy or wrong replies.
            return ReturnCode.ECU_WRONG_RESP;

        } //WriteSoftware

        private ReturnCode LogOutOfFLASHWrite() {

            ReturnCode ret;
            byte uchRetries;
            // Starts in the "not logged out" state so the loop makes at least one attempt when
            // numberOfRetries is above zero. It repeats only while the logout reports no key match
            // or failure.
            ret = ReturnCode.KEY_SEQUENCE_NO_MATCH; // = Not logged in
            for (uchRetries = MyComStruct.numberOfRetries;
                (ret == ReturnCode.KEY_SEQUENCE_NO_MATCH || ret == ReturnCode.LOGOUT_FAILED) && uchRetries > 0;) {
                ret = MyLogin.LogoutECU(MyWriteBlockStruct.uchMID, 5, MyComStruct);

                if (m_progress.IsActive()) {
                    m_progress.UpdateWorkDone();
                }

                // In time-step mode attempts are not counted, and the loop stops only when
                // remaining work hits zero or the logout succeeds.
                if (m_progress.IsActive() && m_progress.IsTimeStepActive()) {

                    if (m_progress.GetRemainingWork() == 0) {
                        uchRetries = 0;
                    }

                } else {
                    --uchRetries;
                }

            } //for

            return ret;

        } //LogOutOfFLASHWrite

        private ReturnCode LoginMasterEEPROM() {

            // Logs in with mode 1 and area 0 using the EEPROM master password. ReadAreaPasswords
            // depends on this login succeeding.
            return MyLogin.LoginECU(MyWriteBlockStruct.uchMID, 1, 0, MyWriteBlockStruct.uchEEPROMMasterPWH, MyWriteBlockStruct.uchEEPROMMasterPWL, MyComStruct, null, null);

        } //LoginMasterEEPROM


        /**********************  Dataset Transfer Functions  *****************************************/

        private ReturnCode ReadAreaPasswords() {

            // For each area, asks the ECU for the password stored at that area's RW password
            // address and keeps the returned two bytes for the area logins in WriteDatasetsEx.
            // Busy replies that use up every outer round give BUSY, and any other non-OK port
            // result is returned as is.
            ReturnCode uchCanRetWrite;
            J1587SendMessage pMessageToSend;
            byte uchReqRetry;
            int nAreaNumber;
            byte uchRetriesDL;
            bool bByPass;
            J1587ReceiveMessage pReceivedMessage = null;
            J1587Common.MailboxFilter areaPasswordFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)254, (ushort)172, (ushort)232, (ushort)9999);
            J1587Common.MailboxFilter busyFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)254, (ushort)172, (ushort)226, (ushort)9999);
            J1587Common.MailboxFilter.Filter[] filterList = new J1587Common.MailboxFilter[] { areaPasswordFilter, busyFilter }.Select(f => f.filter).ToArray();

            // A single request object is reused for all areas. Bytes 6 and 7 are overwritten with
            // each area's address.
            pMessageToSend = new J1587SendMessage(new byte[] { 172, 254, MyWriteBlockStruct.uchMID, 4, 58, 2, 00, 00 }, 1);
            for (nAreaNumber = 0; nAreaNumber < MyWriteBlockStruct.uchNumberOfAreas; nAreaNumber++) {

                // The address is sent as two bytes, high first, so 0xABCD becomes 0xAB, 0xCD and
                // bits above 16 are dropped.
                pMessageToSend.MessageData[6] = (byte)(((MyWriteBlockStruct.ulAreaRWPWAdress[nAreaNumber]) & 0xFF00) >> 8);
                pMessageToSend.MessageData[7] = (byte)((MyWriteBlockStruct.ulAreaRWPWAdress[nAreaNumber]) & 0xFF);
                bByPass = false;
                uint uiCntMessage = 0;

                for (uchRetriesDL = MyComStruct.numberOfRetries; !bByPass && uchRetriesDL > 0;) {

                    uchCanRetWrite = ReturnCode.ECU_NO_RESPONSE;

                    for (uchReqRetry = MyComStruct.numberOfRetries;
                        (uchCanRetWrite == ReturnCode.ECU_NO_RESPONSE || uchCanRetWrite ==ReturnCode.ECU_WRONG_RESP) &&
                        uchReqRetry > 0;) {
                        uchCanRetWrite = MyPort.SendReceive(pMessageToSend, MyComStruct.sendTimeout, filterList,
                            2, MyComStruct.receiveTimeout, out pReceivedMessage);

                        if (m_progress.IsActive()) {
                            // Register error message sent
                            m_progress.MessageSent(pMessageToSend.MessageData[4],// type
                                uiCntMessage++ != 0);

                            //Update time in this stage once
                            m_progress.UpdateWorkDone();
                        }

                        // In time-step mode the resend count is not used up, and resending stops
                        // when progress has no remaining work or a reply arrives.
                        if (m_progress.IsActive() && m_progress.IsTimeStepActive()) {
                            if (m_progress.GetRemainingWork() == 0) {

                                // Break out if useRemainingWork is set and all data has
                                // been transferred
                                uchReqRetry = 0;

                            }

                        } else {
                            --uchReqRetry;
                        }

                    } // for

                    if (uchCanRetWrite == ReturnCode.OK) {
                        switch (pReceivedMessage.Message[4]) {

                            // Bytes 5 and 6 of the 0xE8 reply become this area's password high and
                            // low bytes, in the same order the area login sends them.
                            case 0xE8: /* Area password Ack. */ 
                                MyWriteBlockStruct.uchAreaPWH[nAreaNumber] = pReceivedMessage.Message[5];
                                MyWriteBlockStruct.uchAreaPWL[nAreaNumber] = pReceivedMessage.Message[6];
                                bByPass = true;
                                break;

                            case 0xE2:
                                if (m_progress.IsActive()) {
                                    m_progress.UpdateWorkDone();
                                }
                                // Busy handling mirrors the resend loop. Outer rounds are counted
                                // only outside time-step mode.
                                if (m_progress.IsActive() && m_progress.IsTimeStepActive()) {
                                    if (m_progress.GetRemainingWork() == 0) {
                                        uchRetriesDL = 0;
                                    }
                                } else {
                                    --uchRetriesDL;
                                }
                                break;
                            default:
                                log.Error("M8009 C0001", pReceivedMessage?.Message[4] ?? 0);

                                // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                return (ReturnCode)255;
                        }
                    } else {
                        return uchCanRetWrite;
                    }
                } // for

                // Outer rounds spent on busy replies end the whole read with BUSY, leaving later
                // areas unread.
                if (uchRetriesDL == 0) {
                    return ReturnCode.BUSY;
                }

            } // for


            return ReturnCode.OK;

        } //ReadAreaPasswords

        /// <summary>
        /// Writes each area's dataset records. It logs into an area with mode 3 and that area's
        /// password bytes, switches to the chosen DST baud rate if needed, then sends the area's
        /// messages with the same two-level retry scheme as the loader write. Areas with no data
        /// are skipped.
        /// </summary>
        private ReturnCode WriteDatasetsEx(CBaudrate baudrate) {

            ReturnCode uchCanRetWrite;
            ReturnCode uchRet;
            J1587SendMessage Message;
            byte uchReqRetry;
            byte uchRetriesDL;
            bool bByPass;
            J1587ReceiveMessage MessageFromPort = new J1587ReceiveMessage();
            // One output fingerprint object is passed to every area login in this call.
            Fingerprint Fingerprint = new Fingerprint();
            J1587Common.MailboxFilter ackFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)9, (ushort)9999);
            J1587Common.MailboxFilter busyFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)226, (ushort)9999);
            J1587Common.MailboxFilter.Filter[] filterList = new J1587Common.MailboxFilter[] { ackFilter, busyFilter }.Select(f => f.filter).ToArray();

            for (int nAreaNumber = 0; nAreaNumber < MyWriteBlockStruct.uchNumberOfAreas; nAreaNumber++) {
                // Areas without dataset records are skipped entirely, with no login and no baud
                // change.
                if (MyDataset.IsThereAnyDataForArea(MyWriteBlockStruct.uchAreaId[nAreaNumber])) {

                    uchRet = MyLogin.LoginECU(MyWriteBlockStruct.uchMID, 3, MyWriteBlockStruct.uchAreaId[nAreaNumber],
                        MyWriteBlockStruct.uchAreaPWH[nAreaNumber],
                        MyWriteBlockStruct.uchAreaPWL[nAreaNumber],
                        MyComStruct,
                        MyInFingerPrintStruct,
                        Fingerprint);

                    if (uchRet != ReturnCode.OK) {
                        return uchRet;
                    }

                    // The baud rate is switched only when it differs from the current one. After
                    // the first area the rate usually already matches.
                    if (MyWriteBlockStruct.ulChosenDSTBaudRate != Torronix.ApciPlus.ApciPorted.Communication.CBaudrate.GetCurrentBaudrate()) {

                        uchRet = baudrate.Set(MyWriteBlockStruct.ulChosenDSTBaudRate);

                        if (uchRet != ReturnCode.OK) {
                            return uchRet;
                        }
                    }

                    while ( MyDataset.GetNextMessage(MyWriteBlockStruct.uchAreaId[nAreaNumber], out Message) ) {

                        bByPass = false;
                        uint cntMsg = 0;

                        for (uchRetriesDL = MyComStruct.numberOfRetries; !bByPass && uchRetriesDL > 0;) {

                            uchCanRetWrite = ReturnCode.ECU_NO_RESPONSE;

                            for (uchReqRetry = MyComStruct.numberOfRetries;
                                (uchCanRetWrite == ReturnCode.ECU_NO_RESPONSE || uchCanRetWrite == ReturnCode.ECU_WRONG_RESP) &&
                                uchReqRetry > 0;) {

                                uchCanRetWrite = MyPort.SendReceive(Message, MyComStruct.sendTimeout,
                                    filterList, 2, MyComStruct.receiveTimeout, out MessageFromPort);

                                // Each send uses one resend, so this loop always ends after at
                                // most numberOfRetries sends.
                                uchReqRetry--;
                                if (m_progress.IsActive()) {
                                    // Register error message sent
                                    m_progress.MessageSent(Message.MessageData[4],// type
                                        Message.MessageData[6], // MSB of address
                                        Message.MessageData[7],
                                        Message.MessageData[8], // LSB of address
                                        cntMsg++ != 0);
                                }

                            } // for


                            if (uchCanRetWrite == ReturnCode.OK) {
                                switch (MessageFromPort.Message[4]) {
                                    case 0x09:
                                        // The same length-minus-four payload count as the loader
                                        // acknowledgement.
                                        ulNumberOfDataProgrammed += Message.MessageData[3] - 4u;
                                        if (m_progress.IsActive()) {
                                            m_progress.IncrementWorkDone(Message.MessageData[3] - 4u);
                                        }
                                        bByPass = true;
                                        break;

                                    case 0xE2: /* Busy */ 
                                        uchRetriesDL--;
                                        break;

                                    default:
                                        log.Error("M8010 C0001", MessageFromPort?.Message[4] ?? 0);

                                        // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                                        return (ReturnCode)255;
                                }

                            } else if (uchCanRetWrite == ReturnCode.ECU_WRONG_RESP) {

                                uchRetriesDL--;
                            } else {
                                return uchCanRetWrite;
                            }

                        } // for

                        // Outer rounds spent on busy or wrong replies stop the dataset write with
                        // ECU_WRONG_RESP.
                        if (uchRetriesDL == 0) {
                            return ReturnCode.ECU_WRONG_RESP;
                        }

                    } // while
                } // if
            } // for

            return ReturnCode.OK;
        } //WriteDatasetsEx

        /// <summary>
        /// Erases the flash range covered by an image. From its limits it sends a 3-byte start
        /// address, a 3-byte length and a trailing flag byte. A 0x09 reply means OK, 0xE2 gives
        /// ERASE, and 0xD7 gives FILE_VERSION or CRC_ERROR.
        /// </summary>
        private ReturnCode PartialErase(Software pSoftware, bool bIsSwCompressed)
        {
            J1587SendMessage message;
            ReturnCode uchCanRetPartialErase;
            byte uchReqRetry;
            J1587ReceiveMessage MessageFromPort = new J1587ReceiveMessage();
            J1587Common.MailboxFilter ackFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)9, (ushort)9999);
            J1587Common.MailboxFilter busyFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)226, (ushort)9999);
            J1587Common.MailboxFilter downloadCompleteFilter = new J1587Common.MailboxFilter((ushort)MyWriteBlockStruct.uchMID, (ushort)Defines.BID_ACTECU, (ushort)Defines.PCMD_TESTER, (ushort)215, (ushort)9999);

            uint uiFromAddr;
            uint uiToAddr;
            pSoftware.GetLimits(out uiFromAddr, out uiToAddr);
            // Limits with the start above the end mean the image has no data, so no message is
            // sent.
            if (uiFromAddr > uiToAddr) {
                return ReturnCode.OK; // Nothing to erase
            }
            // The length is inclusive. For 0x010000–0x01FFFF it is 0x010000, sent as 0x01, 0x00,
            // 0x00.
            message = new J1587SendMessage(new byte[] {Defines.PCMD_TESTER, Defines.BID_ACTECU, MyWriteBlockStruct.uchMID, 8, 78, 
                (byte)((uiFromAddr & 0xFF0000) >> 16),(byte)((uiFromAddr & 0xFF00) >> 8),(byte)(uiFromAddr & 0xFF), 
                (byte)(((uiToAddr - uiFromAddr + 1) & 0xFF0000) >> 16),(byte)(((uiToAddr - uiFromAddr + 1) & 0xFF00) >> 8),(byte)((uiToAddr - uiFromAddr + 1) & 0xFF), 
                (byte)0 
            }, (byte) 1);

            // With sync erase the message type becomes 0x4D and the last byte carries the
            // compression flag. Up to three replies are awaited, and the timeout grows by the
            // erase delay.
            byte uchMessages = 2;
            uint ulTimeout = MyComStruct.receiveTimeout;
            if (MyWriteBlockStruct.bFLASHSyncErase) {
                uchMessages = 3;
                ulTimeout += MyWriteBlockStruct.ulFLASHEraseDelay;
                message.MessageData[4] = 0x4D;
                message.MessageData[11] = (byte)(bIsSwCompressed ? 0x01 : 0x00);
            }
            uchCanRetPartialErase = ReturnCode.ECU_NO_RESPONSE;
            for (uchReqRetry = MyComStruct.numberOfRetries;
                (uchCanRetPartialErase == ReturnCode.ECU_NO_RESPONSE || uchCanRetPartialErase == ReturnCode.ECU_WRONG_RESP) &&
                uchReqRetry > 0; --uchReqRetry) {

                if (m_progress.IsActive() && m_progress.IsTimeStepActive()) {
                    m_progress.UpdateWorkDone();
                    // With sync erase every send after the first counts as a retry. Otherwise a
                    // retry is recorded only once the step's planned work is used up.
                    if (MyWriteBlockStruct.bFLASHSyncErase) {

                        if (uchReqRetry < MyComStruct.numberOfRetries) {
                            m_progress.Retry();
                        }

                    } else {
                        if (m_progress.GetRemainingWork() == 0) {
                            m_progress.Retry();
                        }
                    }
                }
                // The download-complete filter is included so a 0xD7 verdict to the erase can be
                // caught.
                uchCanRetPartialErase = MyPort.SendReceive(message, MyComStruct.sendTimeout,
                    new J1587Common.MailboxFilter[3] { ackFilter, busyFilter, downloadCompleteFilter }.Select(f => f.filter).ToArray(),
                    uchMessages, ulTimeout, out MessageFromPort);

                if (m_progress.IsActive()) {
                    // Register error message sent
                    m_progress.MessageSent(message.MessageData[4],// type
                        (uchReqRetry < MyComStruct.numberOfRetries));

                    //Update time in this stage once
                    m_progress.UpdateWorkDone();
                }
            } // for


            if (uchCanRetPartialErase == ReturnCode.OK) {
                switch (MessageFromPort.Message[4]) {

                    case 0x09: /* TP data transfer */ 
                        return ReturnCode.OK;

                    case 0xE2:
                        return ReturnCode.ERASE;

                    case 0xD7:
                        if (MessageFromPort.Message[5] == 2) {
                            return ReturnCode.FILE_VERSION;
                        }
                        return ReturnCode.CRC_ERROR;

                    default:
                        log.Error("M8011 C0001", MessageFromPort.Message.ElementAtOrDefault(4));

                        // '-1' value in c++ is 255, which 'ReturnCode' does not have 
                        return (ReturnCode) 255;
                }
            }
            // A non-OK port result, such as no response after all resends, is returned unchanged.
            return uchCanRetPartialErase;
        } //WriteBlockPartialErase
         

        /* ************************************************************************
        * FUNCTION: Writeblock.WriteBlockFailure (private)                         *
        * DESCRIPTION:                                                             *
        * Function to execute same code for failure after the WriteBlockThread     *
        * has started.                                                             *
        *************************************************************************/

        private void WriteBlockFailure(ReturnCode uchRet) {
            // Store return code for return value of WriteBlockGetProgress
            WriteblockThreadRet = uchRet;

            // Store return code in progress record
            m_progress.EndFail(uchRet);
        }//WriteBlockFailure

        /* ************************************************************************
        * FUNCTION: Writeblock.WriteblockThreadEx (private)                        *
        * DESCRIPTION:                                                             *
        *   Function to manage write block including WRITEBLOCKEX                  *
        * Returns: Nothing                                                         *
        *************************************************************************/
  
        private void WriteblockThreadExFinally(WriteBlock WriteBlockObject) {
            // Runs the whole download on the background task. The port's default baud rate is
            // restored and the progress end state is checked even when a step fails or throws.
            try {
                WriteblockThreadEx(WriteBlockObject);
            }
            finally {
                // Ensure that the port baud rate is reset
                WriteBlockObject.baudrate.ResetToDefault();

                // Check that the progess thinks that the sequence has succeeded
                // to check that we end up in the correct state and assert it
                // otherwise. This is an assertion that has to be fulfilled.
                WriteBlockObject.m_progress.CheckThatProgressEndedSuccessfully();
            }

        }
        //WriteblockThreadEx
        private void WriteblockThreadEx(WriteBlock WriteBlockObject) {
            // Start the process by increasing the work done by one
            // to show some progress for GUI at the start of the process
            WriteBlockObject.m_progress.IncrementWorkDone(1);

            // Choose valid baudrates before we start. To avoid
            // an early error during the process.
            WriteBlockObject.ChooseValidBaudrates();

            // Fill static data in progress, have to wait until we init
            // component settings
            WriteBlockObject.m_progress.Initialize(WriteBlockObject.MyWriteBlockStruct,
                WriteBlockObject.MyComStruct,
                WriteBlockObject.MyLogin,
                WriteBlockObject.MyPort);

            // Stays OK when neither a flash nor a dataset part applies, so the method can finish
            // with EndOk without sending anything.
            ReturnCode uchRet = ReturnCode.OK;   // Default


            // Built from the parsed MID and baud-change delay, so it can only be created after
            // Parse has filled the struct.
            WriteBlockObject.baudrate = new Torronix.ApciPlus.ApciPorted.Communication.CBaudrate(WriteBlockObject.MyWriteBlockStruct.uchMID,
                WriteBlockObject.MyWriteBlockStruct.ulBaudrateChangeDelay,
                WriteBlockObject.MyComStruct,
                WriteBlockObject.MyPort,
                WriteBlockObject.m_progress);



            // The flash part needs both a loader and at least one of software or CSWs. A loader
            // alone is parsed but never sent.
            if (WriteBlockObject.MyDownloader != null) {
                if (WriteBlockObject.MySoftware != null || (WriteBlockObject.MyCSWList != null && WriteBlockObject.MyCSWList.Count!=0) ) {
                    /********* DOWNLOADER, MSW and/or DSW RELATED *******************************/

                    uchRet = WriteBlockObject.LoginForFLASHWrite();

                    if (uchRet != ReturnCode.OK) {
                        WriteBlockObject.WriteBlockFailure(uchRet);

                        return;
                    }

                    WriteBlockObject.m_progress.MoveToNextStep();

                    // Switches to the DSW rate before the loader is sent, but only if the port is
                    // not already at that rate.
                    if (WriteBlockObject.MyWriteBlockStruct.ulChosenDSWBaudRate != CBaudrate.GetCurrentBaudrate()) {
                        uchRet = WriteBlockObject.baudrate.Set(WriteBlockObject.MyWriteBlockStruct.ulChosenDSWBaudRate);

                        if (uchRet != ReturnCode.OK) {
                            WriteBlockObject.WriteBlockFailure(uchRet);

                            return;
                        }
                    }

                    // The loader must be acknowledged in full before the completion message is
                    // sent for it.
                    uchRet = WriteBlockObject.WriteDownLoader();

                    if (uchRet != ReturnCode.OK) {

                        WriteBlockObject.WriteBlockFailure(uchRet);

                        return;
                    }

                    WriteBlockObject.m_progress.MoveToNextStep();

                    // Confirms the loader. The software and CSW writes that follow depend on a
                    // positive verdict here.
                    uchRet = WriteBlockObject.SendDownloadComplete();
                    WriteBlockObject.m_progress.UpdateWorkDone();

                    if (uchRet != ReturnCode.OK) {
                        WriteBlockObject.WriteBlockFailure(uchRet);

                        return;
                    }

                    WriteBlockObject.m_progress.MoveToNextStep();


                    // Without sync erase, erasing happens before the MSW rate change. It is an
                    // optional partial erase followed by a fixed wait.
                    if (WriteBlockObject.MySoftware != null && !WriteBlockObject.MyWriteBlockStruct.bFLASHSyncErase) {
                        /******************| DSW Partial Erase |******/
                        if (WriteBlockObject.MyWriteBlockStruct.bFLASHPartialErase) {
                            uchRet = WriteBlockObject.PartialErase(WriteBlockObject.MySoftware, false);
                            if (uchRet != ReturnCode.OK) {
                                WriteBlockObject.WriteBlockFailure(uchRet);
                                return;
                            }

                        }//if(MyWriteBlockStruct.bFLASHPartialErase)

                        // Wait for the flash erase delay
                        uint uiFlashEraseDelay = 200;
                        // Waits in 200 ms slices so progress keeps updating. For a 450 ms delay it
                        // sleeps 200, 200 and then 50 ms.
                        uint uiTotTime = WriteBlockObject.MyWriteBlockStruct.ulFLASHEraseDelay;
                        while (uiTotTime > 0) {
                            if (uiTotTime < uiFlashEraseDelay) {
                                uiFlashEraseDelay = uiTotTime;
                            }
                            Thread.Sleep((int)uiFlashEraseDelay);
                            uiTotTime -= uiFlashEraseDelay;
                            WriteBlockObject.m_progress.UpdateWorkDone();
                        }

                        /**********************************************************************************/
                    }


                    /* Change to MSW baudrate, if differ */
                    if (WriteBlockObject.MyWriteBlockStruct.ulChosenMSWBaudRate != WriteBlockObject.MyWriteBlockStruct.ulChosenDSWBaudRate) {
                        // The rate is compared with the DSW choice rather than with the port's
                        // current rate, so no switch happens when both choices match.
                        uchRet = WriteBlockObject.baudrate.Set(WriteBlockObject.MyWriteBlockStruct.ulChosenMSWBaudRate);
                        WriteBlockObject.m_progress.UpdateWorkDone();
                        /* Check outcome */
                        if (uchRet != ReturnCode.OK) {
                            WriteBlockObject.WriteBlockFailure(uchRet);
                            return;
                        }

                    }

                    /********************| MSW Write |**************************/
                    if (WriteBlockObject.MySoftware != null) {
                        if (WriteBlockObject.MyWriteBlockStruct.bFLASHSyncErase) {
                            // With sync erase the erase happens here at the MSW rate and carries
                            // the image's compression flag.
                            uchRet = WriteBlockObject.PartialErase(WriteBlockObject.MySoftware, WriteBlockObject.MySoftware.IsCompressed());
                            WriteBlockObject.m_progress.UpdateWorkDone();
                            if (uchRet != ReturnCode.OK) {
                                WriteBlockObject.WriteBlockFailure(uchRet);
                                return;
                            }
                        }
                        // Erase executed as part of software load
                        if (WriteBlockObject.MyWriteBlockStruct.bFLASHSyncErase) {
                            WriteBlockObject.m_progress.MoveToNextStep();
                        }


                        // Software download
                        uchRet = WriteBlockObject.WriteSoftware(WriteBlockObject.MySoftware);
                        if (uchRet != ReturnCode.OK) {
                            WriteBlockObject.WriteBlockFailure(uchRet);
                            return;
                        }

                        // Software Write done
                        WriteBlockObject.m_progress.MoveToNextStep();

                        // Send download comnplete message
                        uchRet = WriteBlockObject.SendDownloadComplete();
                        if (uchRet != ReturnCode.OK) {
                            WriteBlockObject.WriteBlockFailure(uchRet);
                            return;
                        }

                        // Send download complete done
                        WriteBlockObject.m_progress.MoveToNextStep();
                        /**********************************************************/
                    }


                    // WriteBlockObject is the instance passed from Parse, so this field is the
                    // same CSW list, walked in ID order.
                    if (MyCSWList != null) {

                        foreach (Software pCurrentCSW in MyCSWList) {
                            /**********| CSW Write |*************/
                            uchRet = WriteBlockObject.PartialErase(pCurrentCSW, pCurrentCSW.IsCompressed());
                            WriteBlockObject.m_progress.UpdateWorkDone();
                            if (uchRet != ReturnCode.OK) {
                                WriteBlockObject.WriteBlockFailure(uchRet);
                                return;
                            }
                            // Last partial erase done, move to csw download
                            WriteBlockObject.m_progress.MoveToNextStep();

                            uchRet = WriteBlockObject.WriteSoftware(pCurrentCSW);
                            if (uchRet != ReturnCode.OK) {
                                WriteBlockObject.WriteBlockFailure(uchRet);
                                return;
                            }

                            // CSW downloaded, move to next operation
                            WriteBlockObject.m_progress.MoveToNextStep();

                            // Send download comnplete message
                            uchRet = WriteBlockObject.SendDownloadComplete();
                            if (uchRet != ReturnCode.OK) {
                                WriteBlockObject.WriteBlockFailure(uchRet);
                                return;
                            }

                            // CSW download completed, move to next operation
                            WriteBlockObject.m_progress.MoveToNextStep();
                            /**********************************************************/
                        }

                    }



                    // A failed logout marks the whole download as failed, even though all images
                    // were written.
                    uchRet = WriteBlockObject.LogOutOfFLASHWrite();
                    if (uchRet != ReturnCode.OK) {

                        WriteBlockObject.WriteBlockFailure(uchRet);

                        return;
                    }
                    /*****************************************************|MSW, DSW|***************************/
                }
            }

            // The dataset part runs after the flash part, or alone when there was no flash part.
            if (WriteBlockObject.MyDataset != null) {
                /*****************| DATSET Dependant |********************************************************/
                byte uchMID = WriteBlockObject.MyWriteBlockStruct.uchMID; // Save ME...

                // Dataset work starts with the master EEPROM login, which ReadAreaPasswords needs
                // before area passwords can be read.
                uchRet = WriteBlockObject.LoginMasterEEPROM();

                if (uchRet != ReturnCode.OK) {
                    WriteBlockObject.WriteBlockFailure(uchRet);

                    return;
                }

                WriteBlockObject.m_progress.MoveToNextStep();

                uchRet = WriteBlockObject.ReadAreaPasswords();

                if (uchRet != ReturnCode.OK) {
                    WriteBlockObject.WriteBlockFailure(uchRet);

                    return;
                }

                // Uses the baud-rate object created above, so the DST rate switch goes through the
                // same object that is reset in the finally block.
                uchRet = WriteBlockObject.WriteDatasetsEx(WriteBlockObject.baudrate);

                if (uchRet != ReturnCode.OK) {

                    WriteBlockObject.WriteBlockFailure(uchRet);

                    return;
                }

                ReturnCode uchCanRet = ReturnCode.KEY_SEQUENCE_NO_MATCH; // = Not logged in
                // Logs out with mode 3 using the saved MID. It retries only while the logout
                // reports no key match or failure, up to numberOfRetries attempts.
                for (byte uchRetries = WriteBlockObject.MyComStruct.numberOfRetries;
                    (uchCanRet == ReturnCode.KEY_SEQUENCE_NO_MATCH || uchCanRet == ReturnCode.LOGOUT_FAILED) && uchRetries > 0; uchRetries--) {

                    uchCanRet = WriteBlockObject.MyLogin.LogoutECU(uchMID, 3, WriteBlockObject.MyComStruct);

                }

                if (uchCanRet != ReturnCode.OK) {

                    WriteBlockObject.WriteBlockFailure(uchCanRet);

                    return;
                }
                /****************************************************************************************/

            }


            // Set before EndOk, so a poller can see OK from the thread while progress ends
            // successfully.
            WriteBlockObject.WriteblockThreadRet = ReturnCode.OK;

            // Just before exit, tell progress class to keep last progress values
            WriteBlockObject.m_progress.EndOk();

        }//WriteblockThreadEx


        /// <summary>
        /// Chooses the MSW, DSW and DST rates in that order, each capped by the station maximum.
        /// MaxValidBaudrate returns only OK, so this method always returns OK.
        /// </summary>
        private ReturnCode ChooseValidBaudrates() {

            ReturnCode ret = MaxValidBaudrate(MyWriteBlockStruct.ulMSWBaudrate, ulStationMaxBaudRate, out MyWriteBlockStruct.ulChosenMSWBaudRate);

            if (ret != ReturnCode.OK) {
                return ret;
            }

            ret = MaxValidBaudrate(MyWriteBlockStruct.ulDSWBaudrate, ulStationMaxBaudRate, out MyWriteBlockStruct.ulChosenDSWBaudRate);

            if (ret != ReturnCode.OK) {
                return ret;
            }

            ret = MaxValidBaudrate(MyWriteBlockStruct.ulDSTBaudrate, ulStationMaxBaudRate, out MyWriteBlockStruct.ulChosenDSTBaudRate);

            if (ret != ReturnCode.OK) {
                return ret;
            }

            return ReturnCode.OK;

        } //ChooseValidBaudrates

        /// <summary>
        /// Picks a baud rate from a zero-terminated list of up to six entries. An empty list gives
        /// 9600. A single entry is used if it is within the ceiling, otherwise the fastest standard
        /// rate below the next step. With several entries it takes the highest one at or under the
        /// ceiling and above 9600, falling back to 9600.
        /// </summary>
        private ReturnCode MaxValidBaudrate(uint[] ulBaudrates, uint ulMaxBaudrate, out uint pulChosenBaudrate) {
            byte i;
            uint ulMaxBD;
            int arraySize = 0;
            // The array must hold at least six entries. The first zero entry marks the list end.
            for(i = 0; i < 6; i++)
            {
                if (ulBaudrates[i] == 0) { break; }
            }
            arraySize = i;

            // For a single entry of 115200 with a ceiling of 38400, the ceiling is below 57600, so
            // 38400 is chosen.
            if (arraySize == 1) { // Only one baudrate given
                if (ulBaudrates[0] <= ulMaxBaudrate) {
                    pulChosenBaudrate = ulBaudrates[0];
                } else {
                    if (ulMaxBaudrate < CBaudrate.APCI_BAUDRATE_14400) {
                        pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_9600;
                    } else if (ulMaxBaudrate < CBaudrate.APCI_BAUDRATE_19200) {
                        pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_14400;
                    } else if (ulMaxBaudrate < CBaudrate.APCI_BAUDRATE_38400) {
                        pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_19200;
                    } else if (ulMaxBaudrate < CBaudrate.APCI_BAUDRATE_57600) {
                        pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_38400;
                    } else if (ulMaxBaudrate < CBaudrate.APCI_BAUDRATE_115200) {
                        pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_57600;
                    } else {
                        pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_115200;
                    }
                }
            } else if (arraySize == 0) {
                pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_9600;
            } else {

                // For the list {9600, 19200, 57600} with a ceiling of 38400, only 19200 is within
                // the ceiling and above 9600, so it is chosen.
                pulChosenBaudrate = CBaudrate.APCI_BAUDRATE_9600;
                ulMaxBD = CBaudrate.APCI_BAUDRATE_9600;
                for (i = 0; i < 6; i++) {
                    if (ulBaudrates[i] <= ulMaxBaudrate && ulBaudrates[i] > ulMaxBD) {
                        ulMaxBD = ulBaudrates[i];
                    }
                }

                pulChosenBaudrate = ulMaxBD;
            }

            return ReturnCode.OK;
        } //MaxValidBaudrate 
    } //WriteBlock
}

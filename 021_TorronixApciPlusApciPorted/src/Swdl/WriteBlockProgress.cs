/*
 * Records the progress of a block-write sequence as an ordered list of steps. It reports that
 * progress as percent and per-thousand values, per-phase statistics and failure details, and it
 * maps internal return codes and raw command bytes to the reason and command numbers it reports.
 * Steps are created on demand by IncrementWorkTotal. Initialize then adds time-based work to the
 * erase, check and restart steps and registers this object with the given Login and Port through
 * SetProgress. Recording calls advance and count work on the current step until EndOk or EndFail
 * ends it and unregisters the object again. The query methods answer only after Enable(true).
 */
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.ApciPorted.Communication;
using Torronix.ApciPlus.Logging;


namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    /// <summary>
    /// Keeps an active flag that is true from construction until EndOk or EndFail, and an enabled
    /// flag that gates the query API separately.
    /// </summary>
    internal class WriteBlockProgress
    {
#region WriteBlockProgress.h
        /// <summary>
        /// Command numbers reported as LastSentCommand in failure info; TranslatePCMD maps raw
        /// command bytes onto them.
        /// </summary>
        private const byte APCI_CMD_NONE = (0x00);
        private const byte APCI_CMD_RAM_FLASH_LOGIN = 1;
        private const byte APCI_CMD_RAM_WRITE_2BYTE_ADDRESS = 2;
        private const byte APCI_CMD_RAM_WRITE_3BYTE_ADDRESS = 3;
        private const byte APCI_CMD_DOWNLOAD_COMPLETE = 4;
        private const byte APCI_CMD_FLASH_ERASE = 5;
        private const byte APCI_CMD_FLASH_WRITE_3BYTESECTOR = 6;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR0 = 7;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR1 = 8;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR2 = 9;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR3 = 10;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR4 = 11;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR5 = 12;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR6 = 13;
        private const byte APCI_CMD_FLASH_WRITE_SECTOR7 = 14;
        private const byte APCI_CMD_RAM_FLASH_LOGOUT = 15;
        private const byte APCI_CMD_EEPROM_MASTER_LOGIN = 16;
        private const byte APCI_CMD_EEPROM_READ_LOGIN = 17;
        private const byte APCI_CMD_EEPROM_READ = 18;
        private const byte APCI_CMD_EEPROM_READWRITE_LOGIN = 19;
        private const byte APCI_CMD_EEPROM_WRITE = 20;
        private const byte APCI_CMD_EEPROM_LOGOUT = 21;
        private const byte APCI_CMD_ENCRYPTED_LOGIN = 22;
        private const byte APCI_CMD_SET_BAUDRATE = 23;
        private const byte APCI_CMD_FLASH_SYNC_ERASE = 24;
        /// <summary>
        /// Reason numbers reported in failure info; TranslateReturnCode maps ReturnCode values onto
        /// them.
        /// </summary>
        private const byte APCI_REASON_SUCCESS = (0x00);
        private const byte APCI_REASON_INTERNAL_ERROR = 1;
        private const byte APCI_REASON_UNKNOWN = 2;
        private const byte APCI_REASON_NO_DSR = 3;
        private const byte APCI_REASON_SEND_TIMEOUT = 4;
        private const byte APCI_REASON_RECEIVE_TIMEOUT = 5;
        private const byte APCI_REASON_PARSE_DSW_ADDRESS_ABOVE_0XFFFF = 6;
        private const byte APCI_REASON_PARSE_MSW_ADDRESS_ABOVE_0XFFFFFF = 7;
        private const byte APCI_REASON_PARSE_DST_ADDRESS_NOT_IN_ANY_AREA = 8;
        private const byte APCI_REASON_PARSE_TWO_DSW_TAGS_FOUND = 9;
        private const byte APCI_REASON_PARSE_TWO_MSW_TAGS_FOUND = 10;
        private const byte APCI_REASON_PARSE_TWO_DST1_TAGS_FOUND = 11;
        private const byte APCI_REASON_PARSE_TWO_DST2_TAGS_FOUND = 12;
        private const byte APCI_REASON_PARSE_INVALID_BAUDRATE = 13;
        private const byte APCI_REASON_LOGIN_WRONG_PASSWORD = 14;
        private const byte APCI_REASON_COMMAND_REJECTED = 15;
        private const byte APCI_REASON_WRONG_ACK = 16;
        private const byte APCI_REASON_CHECKSUM_CALCULATION_NOK = 17;
        private const byte APCI_REASON_FLASH_WRITE_FAILED = 18;
        private const byte APCI_REASON_LOGOUT_FAILED = 19;
        private const byte APCI_REASON_PARSE_INVALID_CSW_NUMBER = 20;
        private const byte APCI_REASON_PARSE_TWO_EQUAL_CSW_TAGS_FOUND = 21;
        private const byte APCI_REASON_PARSE_CSW_BUT_NOT_SYNC_ERASE = 22;
        private const byte APCI_REASON_PARSE_CSW_ADDRESSES_OVERLAP = 23;
        private const byte APCI_REASON_PARSE_CSW_AND_MSW_ADDRESSES_OVERLAP = 24;
        private const byte APCI_REASON_PARSE_CSW_ADDRESSES_NOT_IN_ASC_ORDER = 25;
        private const byte APCI_REASON_FLASH_ERASE_FAILED = 26;
        private const byte APCI_REASON_DSW_WITHOUT_MSW_OR_CSW = 27;
        private const byte APCI_REASON_MSW_WITHOUT_DSW = 28;
        private const byte APCI_REASON_CSW_WITHOUT_DSW = 29;
        private const byte APCI_REASON_INTELHEX_WITH_NO_LINEBREAK = 30;
        /// <summary>
        /// Ordered steps, each identified by a step type plus a numeric ID, with one current step
        /// that recording calls act on.
        /// </summary>
        private readonly StepList m_stepList = new StepList();
        /// <summary>
        /// Set only through Enable; GetProgress, GetStatistics, GetNextStatisticsCSW,
        /// GetFailureInfo and IsActive depend on it.
        /// </summary>
        private bool m_isEnabled;
        private bool m_isActive;
        /// <summary>
        /// Set in Initialize; decides whether MswErase and CswErase steps count as remaining-work
        /// steps in UseRemainingWork.
        /// </summary>
        private bool m_isSyncEraseSupported;
        /// <summary>
        /// Live baudrate reported by GetProgress and changed through SetBaudrate; the per-phase
        /// rates below stay fixed once Initialize has run.
        /// </summary>
        private uint m_ulCurrentBaudrate;
        /// <summary>
        /// Chosen DSW, MSW and DST baudrates copied in Initialize and reported in the statistics;
        /// CSW statistics reuse the MSW rate.
        /// </summary>
        private uint m_ulDSWDataBaudrate;
        private uint m_ulMSWDataBaudrate;
        private uint m_ulDSTDataBaudrate;
        /// <summary>
        /// Raw command byte of the last sent message, translated only when failure info is
        /// requested.
        /// </summary>
        private byte m_uchSentPCMD;
        /// <summary>
        /// Outcome stored by EndOk or EndFail; it stays APCI_OK until one of them runs.
        /// </summary>
        private ReturnCode m_uchReturnCode;
        /// <summary>
        /// Target address of the last addressed message; the plain MessageSent overload resets it
        /// to 0.
        /// </summary>
        private uint m_ulWriteTargetAddress;
        private Login? m_pLogin;
        private Port? m_pPort;
        /// <summary>
        /// One-based cursor for GetNextStatisticsCSW; GetStatistics resets it to 1.
        /// </summary>
        private byte m_uchCurrentCSWNo;
#endregion

        private readonly PrivateLog log = new PrivateLog(typeof(WriteBlockProgress));

        /// <summary>
        /// Starts with a single Connect step with ID 1 as the current step, already begun, with 2
        /// units of work, and marks the progress active. Data steps are added later through
        /// IncrementWorkTotal.
        /// </summary>
        public WriteBlockProgress()
        {
            m_isEnabled = false;
            m_isActive = false;
            m_isSyncEraseSupported = false;
            m_ulCurrentBaudrate = CBaudrate.GetDefaultBaudrate();
            m_ulDSWDataBaudrate = CBaudrate.GetDefaultBaudrate();
            m_ulMSWDataBaudrate = CBaudrate.GetDefaultBaudrate();
            m_ulDSTDataBaudrate = CBaudrate.GetDefaultBaudrate();
            m_uchSentPCMD = APCI_CMD_NONE;
            m_uchReturnCode = ReturnCode.APCI_OK;
            m_ulWriteTargetAddress = 0;
            m_pLogin = null;
            m_pPort = null;
            m_uchCurrentCSWNo = 1;

            // The Connect step exists before any other step, so there is always a current step for
            // MessageSent, Retry and the work counters to act on.
            m_stepList.AddStep(StepType.Connect, 1);
            m_stepList.InitiateCurrentStep();

            WriteBlockStep pWriteBlockStep = m_stepList.GetCurrentStep();
            pWriteBlockStep.IncrementWorkTotal(2);
            pWriteBlockStep.Begin();

            m_isActive = true;
        }

        /// <summary>
        /// Call this after the sequence. If neither EndOk nor EndFail has run, it logs the
        /// condition and fails the current step with APCI_INT_ERROR. GetFailureInfo then reports
        /// that as reason UNKNOWN (2).
        /// </summary>
        public void CheckThatProgressEndedSuccessfully()
        {
            if (m_isActive)
            {
                log.Error("M13001 C0001");
                EndFail(ReturnCode.APCI_INT_ERROR);
            }
        }

        /// <summary>
        /// Translate from API parameter to APCI parameter.
        /// </summary>
        /// <param name="uchPCMD">API parameter.</param>
        private byte TranslatePCMD(byte uchPCMD)
        {
            // Bytes that are not listed, including the initial value APCI_CMD_NONE (0), map to
            // APCI_CMD_NONE. For example, 0x4F maps to 6 and 0xFA maps to 23.
            switch (uchPCMD) {
                case 0x07:
                    return APCI_CMD_EEPROM_LOGOUT;
                case 0x28:
                    return APCI_CMD_ENCRYPTED_LOGIN;
                case 0x38:
                    return APCI_CMD_EEPROM_READWRITE_LOGIN;
                case 0x39:
                    return APCI_CMD_EEPROM_READ_LOGIN;
                case 0x3A:
                    return APCI_CMD_EEPROM_READ;
                case 0x3B:
                    return APCI_CMD_EEPROM_WRITE;
                case 0x3D:
                    return APCI_CMD_EEPROM_MASTER_LOGIN;
                case 0x40:
                    return APCI_CMD_RAM_FLASH_LOGIN;
                case 0x42:
                    return APCI_CMD_RAM_WRITE_2BYTE_ADDRESS;
                case 0x43:
                    return APCI_CMD_RAM_FLASH_LOGOUT;
                case 0x4C:
                    return APCI_CMD_RAM_WRITE_3BYTE_ADDRESS;
                case 0x4D:
                    return APCI_CMD_FLASH_SYNC_ERASE;
                case 0x4E:
                    return APCI_CMD_FLASH_ERASE;
                case 0x4F:
                    return APCI_CMD_FLASH_WRITE_3BYTESECTOR;
                case 0x50:
                    return APCI_CMD_FLASH_WRITE_SECTOR0;
                case 0x51:
                    return APCI_CMD_FLASH_WRITE_SECTOR1;
                case 0x52:
                    return APCI_CMD_FLASH_WRITE_SECTOR2;
                case 0x53:
                    return APCI_CMD_FLASH_WRITE_SECTOR3;
                case 0x54:
                    return APCI_CMD_FLASH_WRITE_SECTOR4;
                case 0x55:
                    return APCI_CMD_FLASH_WRITE_SECTOR5;
                case 0x56:
                    return APCI_CMD_FLASH_WRITE_SECTOR6;
                case 0x57:
                    return APCI_CMD_FLASH_WRITE_SECTOR7;
                case 0x58:
                    return APCI_CMD_DOWNLOAD_COMPLETE;
                case 0xFA:
                    return APCI_CMD_SET_BAUDRATE;
            }
            return APCI_CMD_NONE;
        }

        /// <summary>
        /// Several login failures collapse into one reason. For example,
        /// APCI_LOGIN_INVALID_PASSWORD_2_TIMES maps to LOGIN_WRONG_PASSWORD (14). APCI_INT_ERROR
        /// maps to UNKNOWN (2), while any code that is not listed falls to INTERNAL_ERROR (1).
        /// </summary>
        private byte TranslateReturnCode(ReturnCode returnCode)
        {
            switch (returnCode)
            {
                case ReturnCode.APCI_OK:
                    return APCI_REASON_SUCCESS;
                case ReturnCode.APCI_INT_ERROR:
                    return APCI_REASON_UNKNOWN;
                case ReturnCode.APCI_RECEIVE_TIMEOUT:
                    return APCI_REASON_RECEIVE_TIMEOUT;
                case ReturnCode.APCI_CONNECT:
                    return APCI_REASON_NO_DSR;
                case ReturnCode.APCI_SNDMSG_ADDRESS_ABOVE_0XFFFF:
                    return APCI_REASON_PARSE_DSW_ADDRESS_ABOVE_0XFFFF;
                case ReturnCode.APCI_SNDMSG_ADDRESS_ABOVE_0XFFFFFF:
                    return APCI_REASON_PARSE_MSW_ADDRESS_ABOVE_0XFFFFFF;
                case ReturnCode.APCI_SNDMSG_ADDRESS_NOT_IN_ANY_VALID_RANGE:
                    return APCI_REASON_PARSE_DST_ADDRESS_NOT_IN_ANY_AREA;
                case ReturnCode.APCI_SNDMSG_SECOND_DSW_TAG_FOUND:
                    return APCI_REASON_PARSE_TWO_DSW_TAGS_FOUND;
                case ReturnCode.APCI_SNDMSG_SECOND_MSW_TAG_FOUND:
                    return APCI_REASON_PARSE_TWO_MSW_TAGS_FOUND;
                case ReturnCode.APCI_SNDMSG_SECOND_DST1_TAG_FOUND:
                    return APCI_REASON_PARSE_TWO_DST1_TAGS_FOUND;
                case ReturnCode.APCI_SNDMSG_SECOND_DST2_TAG_FOUND:
                    return APCI_REASON_PARSE_TWO_DST2_TAGS_FOUND;
                case ReturnCode.APCI_SNDMSG_BAUDRATE_NOT_SUPPORTED:
                    return APCI_REASON_PARSE_INVALID_BAUDRATE;
                case ReturnCode.APCI_LOGIN_INVALID_PASSWORD:
                case ReturnCode.APCI_LOGIN_INVALID_PASSWORD_1_TIME:
                case ReturnCode.APCI_LOGIN_INVALID_PASSWORD_2_TIMES:
                case ReturnCode.APCI_LOGIN_WRONG_PASSWORD_LAST_ATTEMPT:
                case ReturnCode.APCI_LOGIN_INVALID_ENCRYPTED_PASSWORD:
                case ReturnCode.APCI_LOGIN_INVALID_PASSWORD_STATUS:
                    return APCI_REASON_LOGIN_WRONG_PASSWORD;
                case ReturnCode.APCI_LOGIN_FAILED:
                case ReturnCode.APCI_ENCRYPTED_LOGIN_NOT_SUPPORTED:
                case ReturnCode.APCI_ENCRYPTED_LOGIN_FAILED:
                case ReturnCode.APCI_ENCRYPTED_LOGIN_INVALID_HEADER:
                case ReturnCode.APCI_ENCRYPTED_LOGIN_INVALID_FOOTER:
                    return APCI_REASON_COMMAND_REJECTED;
                case ReturnCode.APCI_LOGIN_COMMAND_NOT_CONFIRMED:
                case ReturnCode.APCI_LOGOUT_COMMAND_NOT_CONFIRMED:
                    return APCI_REASON_WRONG_ACK;
                case ReturnCode.APCI_TELEGRAMM_NOT_SENT:
                    return APCI_REASON_SEND_TIMEOUT;
                case ReturnCode.APCI_SEND_NOT_POSSIBLE:
                    return APCI_REASON_CHECKSUM_CALCULATION_NOK;
                case ReturnCode.APCI_PROG_FLASH_WRITE_FAILS:
                    return APCI_REASON_FLASH_WRITE_FAILED;
                case ReturnCode.APCI_LOGOUT_INVALID_REQUEST:
                    return APCI_REASON_LOGOUT_FAILED;
                case ReturnCode.APCI_SNDMSG_INVALID_CSW_NO:
                    return APCI_REASON_PARSE_INVALID_CSW_NUMBER;
                case ReturnCode.APCI_SNDMSG_TWO_EQUAL_CSW_NO_FOUND:
                    return APCI_REASON_PARSE_TWO_EQUAL_CSW_TAGS_FOUND;
                case ReturnCode.APCI_SNDMSG_CSW_USED_WITHOUT_SYNCERASE:
                    return APCI_REASON_PARSE_CSW_BUT_NOT_SYNC_ERASE;
                case ReturnCode.APCI_SNDMSG_CSW_ADDRESSES_OVERLAP:
                    return APCI_REASON_PARSE_CSW_ADDRESSES_OVERLAP;
                case ReturnCode.APCI_SNDMSG_CSW_AND_MSW_ADDRESSES_OVERLAP:
                    return APCI_REASON_PARSE_CSW_AND_MSW_ADDRESSES_OVERLAP;
                case ReturnCode.APCI_SNDMSG_CSW_ADDRESSES_NOT_IN_ASC_ORDER:
                    return APCI_REASON_PARSE_CSW_ADDRESSES_NOT_IN_ASC_ORDER;
                case ReturnCode.APCI_PROG_FLASH_ERASE_FAILS:
                    return APCI_REASON_FLASH_ERASE_FAILED;
                case ReturnCode.APCI_SNDMSG_DSW_WITHOUT_OTHER_FILE:
                    return APCI_REASON_DSW_WITHOUT_MSW_OR_CSW;
                case ReturnCode.APCI_SNDMSG_MSW_WITHOUT_DSW:
                    return APCI_REASON_MSW_WITHOUT_DSW;
                case ReturnCode.APCI_SNDMSG_CSW_WITHOUT_DSW:
                    return APCI_REASON_CSW_WITHOUT_DSW;
                case ReturnCode.APCI_SNDMSG_INTELHEX_NO_LINEBREAK:
                    return APCI_REASON_INTELHEX_WITH_NO_LINEBREAK;
                default:
                    return APCI_REASON_INTERNAL_ERROR;
            }
        }

        #region API methods

        /// <summary>
        /// Progress covers all steps together: the step list's summed work done over summed work
        /// total. The structure also receives the current step's own progress, position and type
        /// information.
        /// </summary>
        public ReturnCode GetProgress(out byte puchPercent, out uint pulPerThousand, out ProgressStruct pProgressStruct)
        {
            // The outputs are set before the enabled check so that they are defined even when the
            // method returns APCI_GET_PROG_NOT_ENABLED.
            puchPercent = 0;
            pulPerThousand = 0;
            pProgressStruct = new ProgressStruct();
            if (!m_isEnabled)
                return ReturnCode.APCI_GET_PROG_NOT_ENABLED;

            // Internal step progress
            m_stepList.GetCurrentStep().GetProgress(pProgressStruct);
            pProgressStruct.StepCount = m_stepList.GetCurrentStepCount();
            pProgressStruct.NoOfSteps = m_stepList.GetTotalNoOfSteps();
            pProgressStruct.StepType = (byte)m_stepList.GetCurrentStepType();
            pProgressStruct.StepTypeCount = m_stepList.GetCurrentStepTypeCount();
            pProgressStruct.NoOfStepType = m_stepList.GetTotalNoOfStepsOfCurrentType();
            pProgressStruct.StepTypeId = m_stepList.GetCurrentStepTypeId();

            // Internal progress
            pProgressStruct.Baudrate = m_ulCurrentBaudrate;

            uint ulWorkDone = m_stepList.GetWorkDone();
            uint ulWorkTotal = m_stepList.GetWorkTotal();
            // The default of 1000 covers done >= total, including a total of 0, so no division by
            // zero can occur.
            uint ulProgressInPerThousand = 1000;
            
            // Example: 1 unit done of 3 gives 1000 * 0.333… = 333.33, which is truncated to 333
            // per thousand. 250 of 1000 gives 250.
            if (ulWorkDone < ulWorkTotal)
                ulProgressInPerThousand = (uint)((double)1000 * ((double)ulWorkDone / (double)ulWorkTotal));

            // Integer division truncates, so 999 per thousand reports 99 percent; 100 appears only
            // once done reaches total.
            puchPercent = (byte)(ulProgressInPerThousand / 10);
            pulPerThousand = ulProgressInPerThousand;
            return ReturnCode.APCI_OK;
        }

        /// <summary>
        /// Fills one structure per phase from the first step of that phase. A phase whose step does
        /// not exist leaves its structure default-constructed rather than null. On the disabled
        /// path every structure is null and the count is 0.
        /// </summary>
        public ReturnCode GetStatistics(out StatsTotalStruct? pStatsTotalStruct, out StatsDswStruct? pStatsDSWStruct, out StatsMswStruct? pStatsMSWStruct, out StatsDstStruct? pStatsDSTStruct, out byte puchCSWCount)
        {
            if (!m_isEnabled)
            {
                pStatsTotalStruct = null;
                pStatsDSWStruct = null;
                pStatsMSWStruct = null;
                pStatsDSTStruct = null;

                puchCSWCount = 0;
                return ReturnCode.APCI_GET_PROG_NOT_ENABLED;
            }

            // Total statistics
            pStatsTotalStruct = new StatsTotalStruct();
            pStatsTotalStruct.NoOfMsgsSent = m_stepList.GetNoOfMsgsSent();
            pStatsTotalStruct.NoOfResends = m_stepList.GetNoOfMsgsResent();
            pStatsTotalStruct.Time = m_stepList.GetElapsedTime();

            // DSW Write statistics
            pStatsDSWStruct = new StatsDswStruct();
            // The DSW check timing is read only when a DSW data step exists.
            var pWriteBlockStep = m_stepList.GetStep(StepType.Dsw, 1);
            if (pWriteBlockStep != null)
            {
                pStatsDSWStruct.NoOfBytesToWrite = pWriteBlockStep.GetWorkTotal();
                pStatsDSWStruct.NoOfBytesWritten = pWriteBlockStep.GetWorkDone();
                pStatsDSWStruct.Baudrate = m_ulDSWDataBaudrate;
                pStatsDSWStruct.NoOfMsgsSent = pWriteBlockStep.GetNoOfMsgsSent();
                pStatsDSWStruct.NoOfResends = pWriteBlockStep.GetNoOfMsgsResent();
                pStatsDSWStruct.WriteTime = pWriteBlockStep.GetElapsedTime();
                pWriteBlockStep = m_stepList.GetStep(StepType.DswCheck, 1);
                if (pWriteBlockStep != null)
                    pStatsDSWStruct.FlashChecksumCalculationTime = pWriteBlockStep.GetElapsedTime();
            }

            // MSW Write statistics
            pStatsMSWStruct = new StatsMswStruct();
            pWriteBlockStep = m_stepList.GetStep(StepType.Msw, 1);
            if (pWriteBlockStep != null)
            {
                pStatsMSWStruct.NoOfBytesToWrite = pWriteBlockStep.GetWorkTotal();
                pStatsMSWStruct.NoOfBytesWritten = pWriteBlockStep.GetWorkDone();
                pStatsMSWStruct.Baudrate = m_ulMSWDataBaudrate;
                pStatsMSWStruct.NoOfMsgsSent = pWriteBlockStep.GetNoOfMsgsSent();
                pStatsMSWStruct.NoOfResends = pWriteBlockStep.GetNoOfMsgsResent();
                pStatsMSWStruct.WriteTime = pWriteBlockStep.GetElapsedTime();
                pWriteBlockStep = m_stepList.GetStep(StepType.MswErase, 1);
                if (pWriteBlockStep != null)
                    pStatsMSWStruct.FlashEraseTime = pWriteBlockStep.GetElapsedTime();
                pWriteBlockStep = m_stepList.GetStep(StepType.MswCheck, 1);
                if (pWriteBlockStep != null)
                    pStatsMSWStruct.FlashChecksumCalculationTime = pWriteBlockStep.GetElapsedTime();
            }
            // This lookup sits outside the MSW block because IncrementWorkTotal also creates
            // MswRestart for CSW-only sequences, so the restart time is still reported there.
            pWriteBlockStep = m_stepList.GetStep(StepType.MswRestart, 1);
            if (pWriteBlockStep != null)
                pStatsMSWStruct.FlashRestartTime = pWriteBlockStep.GetElapsedTime();

            // DST Write statistics
            pStatsDSTStruct = new StatsDstStruct();
            pWriteBlockStep = m_stepList.GetStep(StepType.Dst, 1);
            if (pWriteBlockStep != null)
            {
                pStatsDSTStruct.NoOfBytesToWrite = pWriteBlockStep.GetWorkTotal();
                pStatsDSTStruct.NoOfBytesWritten = pWriteBlockStep.GetWorkDone();
                pStatsDSTStruct.Baudrate = m_ulDSTDataBaudrate;
                pStatsDSTStruct.NoOfMsgsSent = pWriteBlockStep.GetNoOfMsgsSent();
                pStatsDSTStruct.NoOfResends = pWriteBlockStep.GetNoOfMsgsResent();
                pStatsDSTStruct.Time = pWriteBlockStep.GetElapsedTime();
            }

            // Number of CSW steps
            puchCSWCount = m_stepList.GetTotalNoOfStepsOfType(StepType.Csw);
            // Resets the cursor so that a following run of GetNextStatisticsCSW starts again from
            // CSW ID 1.
            m_uchCurrentCSWNo = 1;

            return ReturnCode.APCI_OK;
        }

        /// <summary>
        /// Returns one CSW step per call in ascending ID order, skipping IDs that have no step. It
        /// returns APCI_GET_PROG_END_OF_LIST once all existing CSW steps have been returned.
        /// </summary>
        public ReturnCode GetNextStatisticsCSW(out StatsCswStruct? pStatsCSWStruct)
        {
            pStatsCSWStruct = null;
            if (!m_isEnabled)
                return ReturnCode.APCI_GET_PROG_NOT_ENABLED;

            // This structure is created before the end-of-list check, so the out value is an
            // empty, non-null structure when END_OF_LIST is returned.
            pStatsCSWStruct = new StatsCswStruct();
            uint noOfCSWSteps = m_stepList.GetTotalNoOfStepsOfType(StepType.Csw);
            uint noOfCSWStepsFound = 0;
            // Counts the CSW steps with IDs below the cursor, which are the ones already returned,
            // so the loop below knows whether any remain.
            for (byte uchCSWNo = 1; uchCSWNo < m_uchCurrentCSWNo; uchCSWNo++)
                if (m_stepList.GetStep(StepType.Csw, uchCSWNo) != null)
                    noOfCSWStepsFound++;
            WriteBlockStep? pWriteBlockStep = null;
            // Example with CSW IDs 2 and 5 and the cursor at 1: ID 1 is missing so the cursor
            // moves to 2, and ID 2 is returned with the cursor left at 3. The next call counts 1
            // step below 3, skips 3 and 4, returns 5 and leaves the cursor at 6. The third call
            // counts 2 of 2 and returns END_OF_LIST.
            while (pWriteBlockStep == null && noOfCSWStepsFound < noOfCSWSteps)
            {
                pWriteBlockStep = m_stepList.GetStep(StepType.Csw, m_uchCurrentCSWNo);
                if (pWriteBlockStep != null)
                    noOfCSWStepsFound++;
                else 
                    m_uchCurrentCSWNo++;
            }

            if (pWriteBlockStep == null)
                return ReturnCode.APCI_GET_PROG_END_OF_LIST;

            // CSW statistics
            pStatsCSWStruct.CswNo = m_uchCurrentCSWNo;
            pStatsCSWStruct.NoOfBytesToWrite = pWriteBlockStep.GetWorkTotal();
            pStatsCSWStruct.NoOfBytesWritten = pWriteBlockStep.GetWorkDone();
            // CSW steps have no baudrate of their own here, so the chosen MSW rate is reported.
            pStatsCSWStruct.Baudrate = m_ulMSWDataBaudrate;
            pStatsCSWStruct.NoOfMsgsSent = pWriteBlockStep.GetNoOfMsgsSent();
            pStatsCSWStruct.NoOfResends = pWriteBlockStep.GetNoOfMsgsResent();
            pStatsCSWStruct.WriteTime = pWriteBlockStep.GetElapsedTime();
            pWriteBlockStep = m_stepList.GetStep(StepType.CswErase, m_uchCurrentCSWNo);
            if (pWriteBlockStep != null)
                pStatsCSWStruct.FlashEraseTime = pWriteBlockStep.GetElapsedTime();
            pWriteBlockStep = m_stepList.GetStep(StepType.CswCheck, m_uchCurrentCSWNo);
            if (pWriteBlockStep != null)
                pStatsCSWStruct.FlashChecksumCalculationTime = pWriteBlockStep.GetElapsedTime();

            // Advances past the returned ID so that the next call continues after it.
            m_uchCurrentCSWNo++;
            return ReturnCode.APCI_OK;
        }

        /// <summary>
        /// The step type and ID come from the current step, which is the step that EndFail marked
        /// as failed, since nothing moves the list after ending. If the progress ended OK or was
        /// never ended, the reason is SUCCESS (0).
        /// </summary>
        public ReturnCode GetFailureInfo(out StatsFailureStruct? pStatsFailureStruct)
        {
            pStatsFailureStruct = null;
            if (!m_isEnabled)
                return ReturnCode.APCI_GET_PROG_NOT_ENABLED;

            pStatsFailureStruct = new StatsFailureStruct(){
                Reason = TranslateReturnCode(m_uchReturnCode),
                StepType = (byte)m_stepList.GetCurrentStepType(),
                StepTypeId = m_stepList.GetCurrentStepTypeId(),
                LastSentCommand = TranslatePCMD(m_uchSentPCMD),
                LastSentByteChunkAddress = m_ulWriteTargetAddress
            };

            return ReturnCode.APCI_OK;
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Returns true only while the progress is both unfinished and enabled.
        /// </summary>
        internal bool IsActive()
        {
            return (m_isActive && m_isEnabled);
        }

        /// <summary>
        /// True for the steps whose work total is a time span that Initialize added, rather than a
        /// byte count: checks, erases and the restart.
        /// </summary>
        internal bool IsTimeStepActive()
        {
            StepType stepType = m_stepList.GetCurrentStepType();

            switch (stepType)
            {
                case StepType.DswCheck:
                case StepType.MswErase:
                case StepType.MswCheck:
                case StepType.CswErase:
                case StepType.CswCheck:
                case StepType.MswRestart:
                    return true;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Check and restart steps always qualify. Erase steps qualify only when sync erase is
        /// supported. The data and Connect steps never qualify.
        /// </summary>
        internal bool UseRemainingWork()
        {
            StepType stepType = m_stepList.GetCurrentStepType();
            switch (stepType)
            {
                case StepType.DswCheck:
                case StepType.MswCheck:
                case StepType.CswCheck:
                case StepType.MswRestart:
                    return true;
                default:
                    break;
            }
            return (stepType == StepType.MswErase || stepType == StepType.CswErase) && m_isSyncEraseSupported;
        }

        /// <summary>
        /// Forwards only while a time-based step is current, so byte-counted steps are advanced
        /// solely by IncrementWorkDone.
        /// </summary>
        internal void UpdateWorkDone()
        {
            if (IsTimeStepActive())
                m_stepList.GetCurrentStep().UpdateWorkDone();
        }
        public void IncrementWorkDone(uint ulIncrement)
        {
            m_stepList.GetCurrentStep()!.IncrementWorkDone(ulIncrement);
        }

        /// <summary>
        /// The first request for a type and ID creates that step's whole group, then adds the
        /// increment to the requested step. For example, Csw with ID 3 and 4096 adds MswRestart 1
        /// if it is missing, then CswErase 3, Csw 3 and CswCheck 3, and gives Csw 3 a work total of
        /// 4096. Erase and check steps receive work only later in Initialize, so every call here
        /// must come before Initialize.
        /// </summary>
        public void IncrementWorkTotal(StepType uchStepType, uint ulIncrement, byte uchStepTypeId = 1)
        {
            WriteBlockStep? pStep = m_stepList.GetStep(uchStepType, uchStepTypeId);
            if (pStep == null)
            {
                // Msw and Csw share a single MswRestart step with ID 1, created only once however
                // many MSW or CSW IDs appear.
                if (uchStepType == StepType.Msw
                    || uchStepType == StepType.Csw)
                {
                    pStep = m_stepList.GetStep(StepType.MswRestart, 1);
                    if (pStep == null)
                        m_stepList.AddStep(StepType.MswRestart, 1);
                }

                // Each group is added in the order erase, data, check, so that stepping through
                // the list visits them in that order.
                switch (uchStepType)
                {
                    case StepType.Dsw:
                        m_stepList.AddStep(StepType.Dsw, uchStepTypeId);
                        m_stepList.AddStep(StepType.DswCheck, uchStepTypeId);
                        break;
                    case StepType.Msw:
                        m_stepList.AddStep(StepType.MswErase, uchStepTypeId);
                        m_stepList.AddStep(StepType.Msw, uchStepTypeId);
                        m_stepList.AddStep(StepType.MswCheck, uchStepTypeId);
                        break;
                    case StepType.Csw:
                        m_stepList.AddStep(StepType.CswErase, uchStepTypeId);
                        m_stepList.AddStep(StepType.Csw, uchStepTypeId);
                        m_stepList.AddStep(StepType.CswCheck, uchStepTypeId);
                        break;
                    case StepType.Dst:
                        m_stepList.AddStep(StepType.Dst, uchStepTypeId);
                        break;
                    default:
                        // Other types, such as Connect or a check type that does not exist yet,
                        // have no group. If the assertion returns, the lookup below yields null
                        // and ThrowIfNull throws.
                        Helper.MYASSERT(false, "WriteBlockProgress.IncrementWorkTotal: Unexpected default.");
                        break;
                }
                pStep = m_stepList.GetStep(uchStepType, uchStepTypeId);
            }
            Helper.MYASSERT(pStep != null, "WriteBlockProgress.IncrementWorkTotal: Failed to add step.");

            ArgumentNullException.ThrowIfNull(pStep);
            pStep.IncrementWorkTotal(ulIncrement);
        }

        internal uint GetRemainingWork()
        {
            return m_stepList.GetCurrentStep()!.GetRemainingWork();
        }
        /// <summary>
        /// Every message counts as sent on the current step, and resends are counted a second time
        /// as resent. The address is cleared because this message carries none.
        /// </summary>
        internal void MessageSent(byte uchPCMD, bool isResend)
        {
            m_uchSentPCMD = uchPCMD;
            m_stepList.GetCurrentStep()!.IncrementMsgsSent();
            if (isResend)
                m_stepList.GetCurrentStep()!.IncrementMsgsResent();
            m_ulWriteTargetAddress = 0;
        }

        /// <summary>
        /// Builds the address with addr1 as the most significant byte. For 0x42, addr1 0x12 and
        /// addr2 0x34 give 0x1234 and addr3 is ignored. For 0x4C and 0x4F, which TranslatePCMD maps
        /// to the 3-byte RAM write and the 3-byte sector flash write, 0x12, 0x34, 0x56 give
        /// 0x123456.
        /// </summary>
        public void MessageSent(byte uchPCMD, byte addr1, byte addr2, byte addr3, bool isResend)
        {
            // The plain overload must run first because it resets the address to 0 before the
            // bytes are combined into it.
            MessageSent(uchPCMD, isResend);
            m_ulWriteTargetAddress = addr1;
            m_ulWriteTargetAddress <<= 8;
            m_ulWriteTargetAddress |= addr2;
            if (uchPCMD == 0x4C || uchPCMD == 0x4F)
            {
                m_ulWriteTargetAddress <<= 8;
                m_ulWriteTargetAddress |= addr3;
            }
        }
        /// <summary>
        /// Marks the current step done, makes the following step current and starts its timing, in
        /// that order.
        /// </summary>
        public void MoveToNextStep()
        {
            m_stepList.GetCurrentStep()!.EndOk();
            m_stepList.MoveNext();
            m_stepList.GetCurrentStep()!.Begin();
        }

        /// <summary>
        /// Changes only the live rate shown by GetProgress; the statistics keep the rates chosen in
        /// Initialize.
        /// </summary>
        internal void SetBaudrate(uint ulBaudrate)
        {
            m_ulCurrentBaudrate = ulBaudrate;
        }
        internal void Retry()
        {
            m_stepList.GetCurrentStep()!.Retry();
        }


        /// <summary>
        /// Stores the outcome, closes the current step and clears the active flag. It then
        /// unregisters from Login and Port by passing null, so they stop referring to this
        /// progress.
        /// </summary>
        public void EndOk()
        {
            m_uchReturnCode = ReturnCode.APCI_OK;
            m_stepList.GetCurrentStep()!.EndOk();
            m_isActive = false;
            if (m_pLogin != null) m_pLogin.SetProgress(null);
            if (m_pPort != null) m_pPort.SetProgress(null);
        }

        /// <summary>
        /// Same sequence as EndOk, but the stored code and the current step position remain
        /// available to GetFailureInfo.
        /// </summary>
        public void EndFail(ReturnCode uchReturnCode)
        {
            m_uchReturnCode = uchReturnCode;
            m_stepList.GetCurrentStep()!.EndFail();
            m_isActive = false;
            if (m_pLogin != null) m_pLogin.SetProgress(null);
            if (m_pPort != null) m_pPort.SetProgress(null);
        }

        /// <summary>
        /// Must run after all steps exist, because it adds time-based work only to steps already in
        /// the list and tests for the Dst step. It then stores the chosen baudrates and the
        /// sync-erase flag and registers this object with the Login and Port.
        /// </summary>
        public void Initialize(WRITEBLOCKSTRUCT pWriteBlockStruct, ComProps pComStruct, Login? pLogin, Port? pPort)
        {
            uint ulFlashCalculationTimeDsw = pWriteBlockStruct.ulFLASHChecksumCalculationDelay;
            // Each erase step's time includes one receive timeout on top of the configured erase
            // delay.
            uint ulFlashEraseTime = pWriteBlockStruct.ulFLASHEraseDelay + pComStruct.receiveTimeout;
            uint ulBaudChangeTime = 0;
            // The baudrate-change delay applies only when the MSW and DSW rates differ.
            if (pWriteBlockStruct.ulChosenMSWBaudRate != pWriteBlockStruct.ulChosenDSWBaudRate)
                ulBaudChangeTime = pWriteBlockStruct.ulBaudrateChangeDelay;
            uint ulFlashCalculationTimeMSW = pWriteBlockStruct.ulFLASHChecksumCalculationDelay;
            // Example: 3 retries with a timeout of 500 give 1500. If a Dst step exists and the
            // restart delay is 2000, the total becomes 1500 + 2000 + 500 = 4000.
            uint ulRestartTimeMSW = pComStruct.numberOfRetries * pComStruct.receiveTimeout;
            if (m_stepList.GetStep(StepType.Dst, 1) != null)
                ulRestartTimeMSW += pWriteBlockStruct.ulMSWRestartDelay + pComStruct.receiveTimeout;
            uint ulFlashCalculationTimeCSW = ulFlashCalculationTimeMSW;
            uint ulFlashEraseTimeCSW = ulFlashEraseTime;
            WriteBlockStep? pWriteBlock = m_stepList.GetFirst();
            while (pWriteBlock != null)
            {
                uint ulRemainingTime = 0;
                switch (pWriteBlock.GetStepType())
                {
                    case StepType.DswCheck:
                        ulRemainingTime = ulFlashCalculationTimeDsw;
                        break;
                    case StepType.MswErase:
                        // The baudrate-change time is added to the first erase step reached, MSW
                        // or CSW, and then zeroed so that it is counted only once.
                        ulRemainingTime = ulFlashEraseTime + ulBaudChangeTime;
                        ulBaudChangeTime = 0;
                        break;
                    case StepType.MswCheck:
                        ulRemainingTime = ulFlashCalculationTimeMSW;
                        break;
                    case StepType.MswRestart:
                        ulRemainingTime = ulRestartTimeMSW;
                        break;
                    case StepType.CswErase:
                        ulRemainingTime = ulFlashEraseTimeCSW + ulBaudChangeTime;
                        ulBaudChangeTime = 0;
                        break;
                    case StepType.CswCheck:
                        ulRemainingTime = ulFlashCalculationTimeCSW;
                        break;
                }
                // Connect, data and Dst steps get 0 here and keep only the work they already had.
                if (ulRemainingTime > 0)
                {
                    pWriteBlock.IncrementWorkTotal(ulRemainingTime);
                }
                pWriteBlock = m_stepList.GetNext();
            }
            m_ulDSWDataBaudrate = pWriteBlockStruct.ulChosenDSWBaudRate;
            m_ulMSWDataBaudrate = pWriteBlockStruct.ulChosenMSWBaudRate;
            m_ulDSTDataBaudrate = pWriteBlockStruct.ulChosenDSTBaudRate;
            m_isSyncEraseSupported = pWriteBlockStruct.bFLASHSyncErase;
            m_pLogin = pLogin;
            if (m_pLogin != null) m_pLogin.SetProgress(this);
            m_pPort = pPort;
            if (m_pPort != null) m_pPort.SetProgress(this);
        }

        /// <summary>
        /// Checks only the steps with ID 1 of each type. A DSW without any MSW or CSW is tested
        /// first, then an MSW or a CSW without a DSW. A Dst alone, or no data steps at all, passes.
        /// The error codes translate to reasons 27 to 29.
        /// </summary>
        public ReturnCode ValidateSequence()
        {
            if(m_stepList.GetStep(StepType.Dsw, 1) != null 
            && m_stepList.GetStep(StepType.Msw, 1) == null
            && m_stepList.GetStep(StepType.Csw, 1) == null)
            {
                return ReturnCode.APCI_SNDMSG_DSW_WITHOUT_OTHER_FILE;
            }

            if( m_stepList.GetStep(StepType.Msw, 1) != null
            && m_stepList.GetStep(StepType.Dsw, 1) == null)
            {
                return ReturnCode.APCI_SNDMSG_MSW_WITHOUT_DSW;
            }

            if( m_stepList.GetStep(StepType.Csw, 1) != null
            && m_stepList.GetStep(StepType.Dsw, 1) == null)
            {
                return ReturnCode.APCI_SNDMSG_CSW_WITHOUT_DSW;
            }

            return ReturnCode.APCI_OK;
        }
        #endregion

        /// <summary>
        /// Affects only the query methods and IsActive; recording calls keep updating the steps
        /// while the progress is disabled.
        /// </summary>
        public void Enable(bool doEnable)
        {
            m_isEnabled = doEnable;
        }
    }
}

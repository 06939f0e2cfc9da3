/*
 * Tracks progress, timing and message statistics for one step of a block-writing sequence,
 * identified by a step type and id. Callers call Begin, grow the total with IncrementWorkTotal,
 * and finish with EndOk or EndFail. Progress advances either in units through IncrementWorkDone or
 * as milliseconds since the last retry through UpdateWorkDone. Retry resets progress for another
 * attempt, and GetProgress and the getters read the counters with work done clamped to the total.
 * WRITEBLOCKSTRUCT separately holds the settings of a block write.
 */
using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    internal class WriteBlockStep
    {
        private uint m_ulWorkTotal;
        private uint m_ulWorkDone;
        private uint m_ulStartTime;
        private uint m_ulEndTime;
        private uint m_ulRetryStartTime;
        private uint m_ulNoOfMsgsSent;
        private uint m_ulNoOfMsgsResent;
        private byte m_uchRetry;

        internal Apci.StepType m_uchStepType;
        internal byte m_uchStepTypeId;

        public WriteBlockStep(Apci.StepType uchStepType, byte uchStepTypeId)
        {
            m_uchRetry = 0;
            m_ulWorkDone = 0; // Lägre steg
            m_ulWorkTotal = 0; // Högre steg
            m_ulStartTime = 0; // Internt högre steg
            m_ulEndTime = 0; // Internt högre steg
            m_ulRetryStartTime = 0; // Internt steg
            m_ulNoOfMsgsSent = 0; // Statistik.
            m_ulNoOfMsgsResent = 0; // Statistik.
            m_uchStepType = uchStepType;
            m_uchStepTypeId = uchStepTypeId;
        }

        //returns estimated 'percent loading bar'.

        internal void GetProgress(Apci.ProgressStruct pProgressStruct)
        {
            // Work at or above the total, including a total of 0, counts as complete, which also
            // avoids dividing by zero. For example, 250 done of 1000 gives 250 per thousand and 25
            // percent.
            uint ulPerThousandWorkDone = 1000;
            if (m_ulWorkDone < m_ulWorkTotal)
            {
                ulPerThousandWorkDone =
                    (uint)(1000.0 * ((double)m_ulWorkDone / (double)m_ulWorkTotal));
            }

            pProgressStruct.Retry = m_uchRetry;
            pProgressStruct.PercentWorkDone = (byte)(ulPerThousandWorkDone / 10);
            pProgressStruct.PerThousandWorkDone = ulPerThousandWorkDone;
        }

        /// <summary>
        /// Clamped, so work beyond the total is never reported.
        /// </summary>
        internal uint GetWorkDone()
        {
            return m_ulWorkDone > m_ulWorkTotal ? m_ulWorkTotal : m_ulWorkDone;
        }

        internal uint GetWorkTotal()
        {
            return m_ulWorkTotal;
        }

        internal uint GetRemainingWork()
        {
            return m_ulWorkDone < m_ulWorkTotal ? m_ulWorkTotal - m_ulWorkDone : 0;
        }

        /// <summary>
        /// Returns 0 until EndOk or EndFail records an end time.
        /// </summary>
        internal uint GetElapsedTime()
        {
            return m_ulEndTime > m_ulStartTime ? m_ulEndTime - m_ulStartTime : 0;
        }

        internal uint GetNoOfMsgsSent()
        {
            return m_ulNoOfMsgsSent;
        }

        internal uint GetNoOfMsgsResent()
        {
            return m_ulNoOfMsgsResent;
        }

        internal void IncrementWorkTotal(uint ulIncrement)
        {
            m_ulWorkTotal += ulIncrement;
        }

        /// <summary>
        /// Sets progress to the milliseconds elapsed since Begin or the last Retry. GetProgress
        /// only gives a meaningful fraction when the total is counted in the same unit.
        /// </summary>
        internal void UpdateWorkDone()
        {
            m_ulWorkDone = Helper.GetTickCount() - m_ulRetryStartTime;
        }

        internal void IncrementWorkDone(uint ulIncrement)
        {
            m_ulWorkDone += ulIncrement;
        }

        /// <summary>
        /// A start time of 0 means the step has not begun. Later calls keep the first start time,
        /// and the first call also starts the retry clock.
        /// </summary>
        internal void Begin()
        {
            if (m_ulStartTime == 0)
            {
                m_ulStartTime = Helper.GetTickCount();
                m_ulRetryStartTime = m_ulStartTime;
            }
        }

        /// <summary>
        /// Restarts progress from zero and restarts the UpdateWorkDone clock for a new attempt; the
        /// start time and message counts are kept.
        /// </summary>
        internal void Retry()
        {
            m_ulWorkDone = 0;
            m_ulRetryStartTime = Helper.GetTickCount();
            m_uchRetry++;
        }

        /// <summary>
        /// Only the first end is recorded, and it sets work done to the total so progress reads
        /// complete.
        /// </summary>
        internal void EndOk()
        {
            if (m_ulEndTime == 0)
            {
                m_ulEndTime = Helper.GetTickCount();
                m_ulWorkDone = m_ulWorkTotal;
            }
        }

        /// <summary>
        /// Records the end time but leaves work done unchanged, so progress shows how far the step
        /// got.
        /// </summary>
        public void EndFail()
        {
            if (m_ulEndTime == 0)
            {
                m_ulEndTime = Helper.GetTickCount();
            }
        }

        /// <summary>
        /// Also writes the step type and the running count to the console.
        /// </summary>
        internal void IncrementMsgsSent()
        {
            m_ulNoOfMsgsSent++;
            Console.WriteLine(m_uchStepType.ToString() + ": " + m_ulNoOfMsgsSent);
        }

        internal void IncrementMsgsResent()
        {
            m_ulNoOfMsgsResent++;
        }

        internal Apci.StepType GetStepType()
        {
            return m_uchStepType;
        }

        private byte GetStepTypeId()
        {
            return m_uchStepTypeId;
        }
    }

    /// <summary>
    /// Plain data holder for block-write settings, with fixed-size arrays allocated on
    /// construction: two 9-character part numbers, 255 entries in each area array, and 6 in each
    /// baud-rate array.
    /// </summary>
    internal class WRITEBLOCKSTRUCT
    {
        public char[] chECU_PN = new char[9];
        public char[] chMSW_PN = new char[9];

        public uint[] ulAreaEndAdress = new uint[255];
        public uint[] ulAreaRWPWAdress = new uint[255];

        public uint[] ulAreaStartAdress = new uint[255];
        public uint[] ulDSTBaudrate = new uint[6];

        public uint[] ulDSWBaudrate = new uint[6];
        public uint[] ulMSWBaudrate = new uint[6];

        public byte[] uchAreaId = new byte[255];
        public byte[] uchAreaPWH = new byte[255];
        public byte[] uchAreaPWL = new byte[255];

        public byte uchDL_MaxMessageLength;
        public byte uchEEPROMMasterPWH;
        public byte uchEEPROMMasterPWL;
        public byte uchFLASHReprogramPWH;
        public byte uchFLASHReprogramPWL;
        public byte uchMID;
        public byte uchMSW_MaxMessageLength;
        public byte uchNumberOfAreas;
        public byte uchNumberOfDSTBaudrates;
        public byte uchNumberOfDSWBaudrates;
        public byte uchNumberOfMSWBaudrates;

        public uint ulBaudrateChangeDelay;
        public bool bFLASHPartialErase;
        public bool bFLASHSyncErase;
        public uint ulChosenDSTBaudRate;
        public uint ulChosenDSWBaudRate;
        public uint ulChosenMSWBaudRate;
        public uint ulFLASHChecksumCalculationDelay;
        public uint ulFLASHEraseDelay;
        public uint ulMSWRestartDelay;
    }
}

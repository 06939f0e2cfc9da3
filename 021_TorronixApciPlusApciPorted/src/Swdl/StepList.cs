using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted.Swdl
{
    /// <summary>
    /// The steps of one block write, kept in the order the write runs them: connect, downloader
    /// write and check, MSW erase, write and check, each CSW's erase, write and check in id order,
    /// the MSW restart, and last the dataset write. Steps are added while the block is parsed, in
    /// whatever order its parts come, so AddStep inserts each step at its run position.
    /// </summary>
    internal class StepList
    {
        private readonly List<WriteBlockStep> m_steps = new List<WriteBlockStep>();
        private int m_nCurrent = -1;
        private int m_nIterator = -1;

        /// <summary>
        /// CSW steps run grouped per CSW (erase, write, check of CSW 1, then of CSW 2), all other
        /// steps run by type and then id.
        /// </summary>
        private static bool IsCswStep(Apci.StepType stepType)
        {
            return stepType == Apci.StepType.ApciStepFlashEraseCsw
                || stepType == Apci.StepType.ApciStepWritingCsw
                || stepType == Apci.StepType.ApciStepCompletingCsw;
        }

        private static int RunOrder(WriteBlockStep a, WriteBlockStep b)
        {
            int nTypeA = IsCswStep(a.m_uchStepType) ? (int)Apci.StepType.ApciStepFlashEraseCsw : (int)a.m_uchStepType;
            int nTypeB = IsCswStep(b.m_uchStepType) ? (int)Apci.StepType.ApciStepFlashEraseCsw : (int)b.m_uchStepType;
            if (nTypeA != nTypeB)
                return nTypeA.CompareTo(nTypeB);

            if (IsCswStep(a.m_uchStepType) && a.m_uchStepTypeId != b.m_uchStepTypeId)
                return a.m_uchStepTypeId.CompareTo(b.m_uchStepTypeId);

            if (a.m_uchStepType != b.m_uchStepType)
                return ((int)a.m_uchStepType).CompareTo((int)b.m_uchStepType);

            return a.m_uchStepTypeId.CompareTo(b.m_uchStepTypeId);
        }

        internal void AddStep(Apci.StepType uchStepType, byte uchStepTypeId)
        {
            WriteBlockStep pStep = new WriteBlockStep(uchStepType, uchStepTypeId);

            // Inserted after every step that runs before it, so the current step keeps its
            // position unless the new step lands in front of it.
            int nIndex = m_steps.Count;
            while (nIndex > 0 && RunOrder(m_steps[nIndex - 1], pStep) > 0)
                nIndex--;
            m_steps.Insert(nIndex, pStep);

            if (m_nCurrent >= nIndex)
                m_nCurrent++;
        }

        internal WriteBlockStep? GetStep(Apci.StepType uchStepType, byte uchStepTypeId)
        {
            return m_steps.Find(s => s.m_uchStepType == uchStepType && s.m_uchStepTypeId == uchStepTypeId);
        }

        /// <summary>
        /// Makes the first step the current one.
        /// </summary>
        internal void InitiateCurrentStep()
        {
            m_nCurrent = m_steps.Count > 0 ? 0 : -1;
        }

        internal WriteBlockStep? GetCurrentStep()
        {
            return m_nCurrent >= 0 && m_nCurrent < m_steps.Count ? m_steps[m_nCurrent] : null;
        }

        /// <summary>
        /// The last step stays current when there is no next step, so a write that ends on it
        /// still has a step to report on.
        /// </summary>
        internal bool MoveNext()
        {
            if (m_nCurrent + 1 >= m_steps.Count)
                return false;
            m_nCurrent++;
            return true;
        }

        /// <summary>
        /// GetFirst and GetNext walk the list with their own position and leave the current step
        /// as it is.
        /// </summary>
        internal WriteBlockStep? GetFirst()
        {
            m_nIterator = 0;
            return m_steps.Count > 0 ? m_steps[0] : null;
        }

        internal WriteBlockStep? GetNext()
        {
            if (m_nIterator < 0 || m_nIterator + 1 >= m_steps.Count)
            {
                m_nIterator = -1;
                return null;
            }
            m_nIterator++;
            return m_steps[m_nIterator];
        }

        internal Apci.StepType GetCurrentStepType()
        {
            WriteBlockStep? pStep = GetCurrentStep();
            return pStep != null ? pStep.GetStepType() : Apci.StepType.ApciStepNone;
        }

        internal byte GetCurrentStepTypeId()
        {
            WriteBlockStep? pStep = GetCurrentStep();
            return pStep != null ? pStep.m_uchStepTypeId : (byte)0;
        }

        /// <summary>
        /// One-based position of the current step in the list.
        /// </summary>
        internal uint GetCurrentStepCount()
        {
            return (uint)(m_nCurrent + 1);
        }

        internal uint GetTotalNoOfSteps()
        {
            return (uint)m_steps.Count;
        }

        /// <summary>
        /// One-based position of the current step among the steps of its type.
        /// </summary>
        internal byte GetCurrentStepTypeCount()
        {
            WriteBlockStep? pCurrent = GetCurrentStep();
            if (pCurrent == null)
                return 0;
            return (byte)m_steps.Take(m_nCurrent + 1).Count(s => s.m_uchStepType == pCurrent.m_uchStepType);
        }

        internal byte GetTotalNoOfStepsOfCurrentType()
        {
            WriteBlockStep? pCurrent = GetCurrentStep();
            return pCurrent == null ? (byte)0 : GetTotalNoOfStepsOfType(pCurrent.m_uchStepType);
        }

        internal byte GetTotalNoOfStepsOfType(Apci.StepType uchStepType)
        {
            return (byte)m_steps.Count(s => s.m_uchStepType == uchStepType);
        }

        internal uint GetWorkTotal()
        {
            uint ulWorkTotal = 0;
            foreach (WriteBlockStep pStep in m_steps)
                ulWorkTotal += pStep.GetWorkTotal();
            return ulWorkTotal;
        }

        internal uint GetWorkDone()
        {
            uint ulWorkDone = 0;
            foreach (WriteBlockStep pStep in m_steps)
                ulWorkDone += pStep.GetWorkDone();
            return ulWorkDone;
        }

        internal uint GetNoOfMsgsSent()
        {
            uint ulSent = 0;
            foreach (WriteBlockStep pStep in m_steps)
                ulSent += pStep.GetNoOfMsgsSent();
            return ulSent;
        }

        internal uint GetNoOfMsgsResent()
        {
            uint ulResent = 0;
            foreach (WriteBlockStep pStep in m_steps)
                ulResent += pStep.GetNoOfMsgsResent();
            return ulResent;
        }

        /// <summary>
        /// Sum of the steps' times; a step that has not ended adds nothing.
        /// </summary>
        internal uint GetElapsedTime()
        {
            uint ulTime = 0;
            foreach (WriteBlockStep pStep in m_steps)
                ulTime += pStep.GetElapsedTime();
            return ulTime;
        }
    }
}

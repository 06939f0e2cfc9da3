/*
 * Keeps one CMidMonitor per message source id (0 to 255) plus a running count of frames seen per
 * source, all guarded by one lock. Start replaces a source's monitor and registers its ids, and
 * CheckPid reads values back. MsgReceived strips the source byte and the final byte of each
 * incoming frame and passes the rest to that source's monitor. StartMonitoringMids,
 * GetMonitoredMids and StopMonitoringMids manage the per-source counters and the interval they
 * cover.
 */
using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted.Monitoring
{
    internal class CMonitor


    {
        /// <summary>
        /// One day in milliseconds (86,400,000); CMidMonitor treats older samples as unavailable.
        /// </summary>
        internal const uint MAX_TIME = 24 * 60 * 60 * 1000;
        internal const int UninitializedP1Time = -1;
        private uint m_ulStartTimeMonitoringMids;
        private readonly CMidMonitor?[] m_MidMonitor = new CMidMonitor[256];

        /// <summary>
        /// Lock is reentrant for the same thread, which Start relies on when it calls Stop while
        /// already holding it.
        /// </summary>
        private readonly Lock m_CriticalSection = new();

        /// <summary>
        /// Per-source frame counters, and null disables counting. The constructor creates one with
        /// a start time of 0, so before StartMonitoringMids is called the reported interval runs
        /// from tick 0.
        /// </summary>
        private Apci.MidMonitorStruct? m_pMidBroadcastMonitor;

        internal CMonitor()
        {
            for (var i = 0; i < 256; i++)
            {
                m_MidMonitor[i] = null;
            }

            m_pMidBroadcastMonitor = new Apci.MidMonitorStruct();
            m_ulStartTimeMonitoringMids = 0;
        }

        /// <summary>
        /// Returns PidPpidUnrecognized when no monitor has been started for mid.
        /// </summary>
        internal Apci.ReturnCode CheckPid(byte mid, short idNumber, ConversionDefinition? def, bool proprietary,
            out int p1Time, double[] pdValue, System.Text.StringBuilder pszValue)
        {
            p1Time = UninitializedP1Time;
            using var lockScope = m_CriticalSection.EnterScope();
            var pMidMonitor = GetMidMonitor(mid);
            return pMidMonitor?.CheckPid(mid, idNumber, def, proprietary, out p1Time, pdValue, pszValue) ??
                   Apci.ReturnCode.PidPpidUnrecognized;
        }

        /// <summary>
        /// Null lists are rejected before locking. Any previous monitor for mid is discarded first.
        /// If either id list is refused, the new monitor is discarded too, so a failed Start leaves
        /// mid unmonitored.
        /// </summary>
        internal Apci.ReturnCode Start(byte mid, List<short> pids, List<short> ppids)
        {
            if (pids == null || ppids == null)
            {
                return Apci.ReturnCode.ControllerBusy;
            }

            Apci.ReturnCode ucRc;

            using var lockManager = m_CriticalSection.EnterScope();

            Stop(mid);
            m_MidMonitor[mid] = new CMidMonitor();
            ucRc = m_MidMonitor[mid].StartPids(pids);
            if (ucRc != 0)
            {
                _ = Stop(mid);
            }

            if (ucRc == 0)
            {
                ucRc = m_MidMonitor[mid].StartPpids(ppids);
                if (ucRc != 0)
                {
                    _ = Stop(mid);
                }
            }

            return ucRc;
        }

        internal Apci.ReturnCode Stop(byte mid)
        {
            using (m_CriticalSection.EnterScope())
            {
                m_MidMonitor[mid] = null;
            }

            return 0;
        }


        internal Apci.ReturnCode StartMonitoringMids()
        {
            using (m_CriticalSection.EnterScope())
            {
                m_pMidBroadcastMonitor = new Apci.MidMonitorStruct();
                m_ulStartTimeMonitoringMids = Helper.GetTickCount();
            }

            return 0;
        }


        internal Apci.ReturnCode StopMonitoringMids()
        {
            using var _ = m_CriticalSection.EnterScope();
            m_pMidBroadcastMonitor = null;
            m_ulStartTimeMonitoringMids = 0;
            return 0;
        }


        /// <summary>
        /// Returns a copy of the counts and the milliseconds since the last call or since
        /// StartMonitoringMids, then restarts the interval. The counts themselves keep growing and
        /// are not reset.
        /// </summary>
        internal Apci.ReturnCode GetMonitoredMids(out Apci.MidMonitorStruct? midMonitorStruct)
        {
            midMonitorStruct = null;

            using var lockScope = m_CriticalSection.EnterScope();
            if (m_pMidBroadcastMonitor == null)
            {
                return Apci.ReturnCode.PidPpidUnrecognized;
            }

            var now = Helper.GetTickCount();
            midMonitorStruct = new Apci.MidMonitorStruct
            {
                UlMIDMessageCount = m_pMidBroadcastMonitor.UlMIDMessageCount.ToArray(),
                UlMonitoredTime = now - m_ulStartTimeMonitoringMids
            };

            m_ulStartTimeMonitoringMids = now;
            return 0;
        }


        /// <summary>
        /// Uses only the first length bytes of receivedMsg and ignores frames under two bytes. The
        /// first byte is the source id, and it is counted even when that source has no monitor.
        /// </summary>
        internal void MsgReceived(byte[] receivedMsg, byte length)
        {
            List<byte> pMsg = receivedMsg.Take(length).ToList();

            if (pMsg.Count < 2)
            {
                return;
            }

            using var lockScope = m_CriticalSection.EnterScope();

            var mid = pMsg.First();
            if (m_pMidBroadcastMonitor != null)
            {
                m_pMidBroadcastMonitor.UlMIDMessageCount[mid]++;
            }

            var pMidMonitor = GetMidMonitor(mid);
            if (pMidMonitor == null)
            {
                return;
            }

            // Removes the source byte and the final byte, leaving the records that CMidMonitor
            // parses.
            pMsg.RemoveAt(0);
            pMsg.RemoveAt(pMsg.Count - 1);
            pMidMonitor.MsgReceived(pMsg);
        }

        private CMidMonitor? GetMidMonitor(byte mid)
        {
            return m_MidMonitor[mid];
        }
    }
}

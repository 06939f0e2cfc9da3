/*
 * Tracks the latest data for selected parameter ids of one message source. The ids live in two
 * tables of 256-entry pages: 2 pages of standard ids and 8 pages of proprietary ids. StartPids and
 * StartPpids create a CPidMonitor for each requested id. Incoming bytes enter through MsgReceived,
 * which splits them into id/data records with ProcessPidMsg and hands each record's data to the
 * matching monitor; id 254 bodies go through ProcessProprietaryMsg, and id 192 sections are
 * collected in a CMultiSectionMsg that is replayed once complete. CheckPid reads a value back,
 * with its age measured from construction time.
 */
using Torronix.ApciPlus.ApciWrapper;

namespace Torronix.ApciPlus.ApciPorted.Monitoring
{
    internal class CMidMonitor
    {
        private const int NO_OF_PID_PAGES = 2; // PIDs are divided into 2 pages of 256 PIDs each.
        private const int NO_OF_PPID_PAGES = 8; // Proprietary PIDs are divided into 8 pages of 256 PPIDs each.
        /// <summary>
        /// Tick count taken at construction; CheckPid reports sample times relative to it, and
        /// IsValidTime rejects samples more than MAX_TIME after it.
        /// </summary>
        private readonly uint m_ulStartTime;

        internal CMidMonitor()
        {
            m_ulStartTime = Helper.GetTickCount();
        }

        /// <summary>
        /// Uses unsigned subtraction, so a time earlier than the start wraps to a huge value and
        /// fails. For example, start 1000 and time 1500 give 500, which is valid, while time 900
        /// wraps to about 4.29e9, which is invalid.
        /// </summary>
        private bool IsValidTime(uint ulTime)
        {
            return ulTime - m_ulStartTime < CMonitor.MAX_TIME;
        }

        /// <summary>
        /// Creates one monitor per id, splitting each id into page = id / 256 and slot = id % 256;
        /// for example, 300 gives page 1, slot 44. Returns ControllerBusy if the list is longer
        /// than the table or an id falls on a page past noOfPidPages, and monitors created before
        /// that id stay in the table. A duplicate id replaces the earlier monitor. Returns 0 on
        /// success.
        /// </summary>
        private Apci.ReturnCode Start(List<short> pids, int noOfPidPages, CPidMonitor[,] pidMonitor)
        {
            if (pids.Count > noOfPidPages * 256)
            {
                return Apci.ReturnCode.ControllerBusy;
            }

            for (var i = 0; i < pids.Count; i++)
            {
                var page = (byte)(pids[i] / 256);
                var pid = (byte)(pids[i] % 256);
                if (page >= noOfPidPages)
                {
                    return Apci.ReturnCode.ControllerBusy;
                }

                pidMonitor[page, pid] = new CPidMonitor(page, pid);
            }

            return 0;
        }

        /// <summary>
        /// Standard ids can range from 0 to 511 across the two pages.
        /// </summary>
        internal Apci.ReturnCode StartPids(List<short> pids)
        {
            return Start(pids, NO_OF_PID_PAGES, m_PidMonitor);
        }

        /// <summary>
        /// Proprietary ids can range from 0 to 2047 across the eight pages.
        /// </summary>
        internal Apci.ReturnCode StartPpids(List<short> ppids)
        {
            return Start(ppids, NO_OF_PPID_PAGES, m_PpidMonitor);
        }

        /// <summary>
        /// Returns null for a page outside the chosen table and for a slot where no monitor was
        /// started; callers treat either case as an unknown or ignored id.
        /// </summary>
        private CPidMonitor? GetPidMonitor(byte page, byte pid, bool getProprietary = false)
        {
            if (getProprietary && page < NO_OF_PPID_PAGES)
            {
                return m_PpidMonitor[page, pid];
            }

            if (!getProprietary && page < NO_OF_PID_PAGES)
            {
                return m_PidMonitor[page, pid];
            }

            return null;
        }

        /// <summary>
        /// Splits pidNumber as Start does, looks it up in the standard or proprietary table, checks
        /// the sample time, then asks the monitor to fill pdValue and pszValue. p1Time stays -1 on
        /// every failure path.
        /// </summary>
        internal Apci.ReturnCode CheckPid(byte mid, short pidNumber, ConversionDefinition def, bool proprietary,
            out int p1Time, double[] pdValue, System.Text.StringBuilder pszValue)
        {
            p1Time = -1; // Number of milli seconds since the monitor was started for this MID. -1 if data unavailable.

            var page = (byte)(pidNumber / 256);
            var pid = (byte)(pidNumber % 256);

            var pidMonitor = GetPidMonitor(page, pid, proprietary);
            if (pidMonitor == null)
            {
                return Apci.ReturnCode.PidPpidUnrecognized;
            }

            // A sample timed more than MAX_TIME after the start, or before it, is reported as
            // unavailable.
            var ulTime = pidMonitor.GetTime();
            if (!IsValidTime(ulTime))
            {
                return Apci.ReturnCode.ConversionDataUnavailable;
            }

            if (!pidMonitor.GetValue(page, pid, def, pdValue, pszValue))
            {
                return Apci.ReturnCode.ControllerBusy;
            }

            p1Time = (int)(ulTime - m_ulStartTime); // Ok to cast, A diff between time samples unlikely to be greater than 86400000.
            return 0;
        }

        /// <summary>
        /// Consumes pMsg in place. A leading 255 switches every record to page 1 and is removed;
        /// otherwise records go to page 0. For example, [255, 10, 7] stores [7] in page 1, slot 10.
        /// </summary>
        internal void MsgReceived(List<byte> pMsg, bool checkMultiSection = true)
        {
            if (pMsg.Count == 0)
            {
                return;
            }

            var pid = pMsg.First();
            byte pidPage = 0;
            if (pid == 255)
            {
                pidPage = 1;
                pMsg.RemoveAt(0);
            }

            // Records are parsed while two or more bytes remain, so a single trailing byte is
            // ignored. Each ProcessPidMsg call removes at least the id byte, so the loop always
            // ends.
            while (pMsg.Count >= 2)
            {
                ProcessPidMsg(pMsg, pidPage);
            }

            // A finished multi-section message is replayed once with checkMultiSection false, so
            // the replay cannot trigger another replay. The buffer is then dropped.
            if (checkMultiSection && m_pMultiSectionMsg?.IsComplete() == true)
            {
                MsgReceived(m_pMultiSectionMsg.GetMsg(), false);
                m_pMultiSectionMsg = null;
            }
        }

        /// <summary>
        /// Removes one record from the front of pMsg, with the id byte setting the data length. Ids
        /// up to 127 carry one byte and ids up to 191 carry two. Ids up to 253 are followed by an
        /// explicit length byte, and 254 takes the rest of the message. Short data, id 255, or id
        /// 254 on page 1 clears the whole message, which ends the caller's loop.
        /// </summary>
        private void ProcessPidMsg(List<byte> pMsg, byte pidPage)
        {
            var pid = pMsg.First();
            pMsg.RemoveAt(0);
            byte length = 0;
            if (pid <= 127)
            {
                length = 1;
            }
            else if (pid <= 191)
            {
                length = 2;
            }
            else if (pid <= 253)
            {
                length = pMsg.First();
                pMsg.RemoveAt(0);
            }
            else if (pid == 254)
            {
                if (pidPage != 0)
                {
                    pMsg.Clear();
                    return;
                }

                length = (byte)pMsg.Count;
            }
            else if (pid == 255)
            {
                pMsg.Clear();
                return;
            }

            if (pMsg.Count < length)
            {
                pMsg.Clear();
                return;
            }

            // Id 192 data is one section of a multi-section message, and everything left in pMsg
            // is handed over, not just length bytes.
            if (pid == 192)
            {
                AddMultiSection(pMsg, pidPage);
                pMsg.Clear();
                return;
            }

            if (pid == 254)
            {
                ProcessProprietaryMsg(pMsg);
                pMsg.Clear();
            }
            else
            {
                // Data for an id with no started monitor is still removed, so parsing continues
                // with the next record.
                var pidMonitor = GetPidMonitor(pidPage, pid);
                var pidData = pMsg.Take(length).ToList();
                pMsg.RemoveRange(0, length);

                pidMonitor?.SetData(pidData);
            }
        }

        /// <summary>
        /// After the 254 id, expects a byte that is skipped, then a length byte equal to the count
        /// of bytes after it, then a code byte that GetPpidPage turns into a page. Anything else
        /// drops the message. The remaining bytes are parsed as PPID records on that page.
        /// </summary>
        private void ProcessProprietaryMsg(List<byte> pMsg)
        {
            if (pMsg.Count < 3)
            {
                return;
            }

            pMsg.RemoveAt(0);
            var length = pMsg.First();
            pMsg.RemoveAt(0);
            if (length != pMsg.Count)
            {
                return;
            }

            var ppidPage = GetPpidPage(pMsg.First());
            if (ppidPage is < 1 or > 8)
            {
                return;
            }

            // GetPpidPage returns 1-based pages, while the tables are 0-based.
            ppidPage--;
            pMsg.RemoveAt(0);
            while (pMsg.Count >= 2)
            {
                // ProcessPpidMsg removes the id and length bytes from the front; this skips the
                // data bytes of the PPID it returns.
                pMsg = pMsg.Skip(ProcessPpidMsg(pMsg, ppidPage)).ToList();
            }
        }

        /// <summary>
        /// Parses one PPID record like ProcessPidMsg, except that every id from 192 up carries an
        /// explicit length byte. Removes the id and any length byte from pMsg and returns how many
        /// data bytes the caller must still skip.
        /// </summary>
        private int ProcessPpidMsg(List<byte> pMsg, byte ppidPage)
        {
            var pid = pMsg.First();
            pMsg.RemoveAt(0);
            byte length = 0;
            if (pid <= 127)
            {
                length = 1;
            }
            else if (pid <= 191)
            {
                length = 2;
            }
            else if (pid <= 255)
            {
                length = pMsg.First();
                pMsg.RemoveAt(0);
            }

            if (pMsg.Count < length)
            {
                // Returning the count left makes the caller drop the rest of the message.
                return pMsg.Count;
            }

            var pidMonitor = GetPidMonitor(ppidPage, pid, true); // It's ppid so set proprietary to true
            if (pidMonitor == null)
            {
                // An unmonitored id still reports its length, so the caller skips its data.
                return length;
            }

            pidMonitor.SetData(pMsg.Take(length).ToList());
            return length;
        }

        /// <summary>
        /// Maps eight command codes to pages 1 to 8; any other code gives 0, which
        /// ProcessProprietaryMsg rejects.
        /// </summary>
        private static byte GetPpidPage(byte pcmd)
        {
            switch (pcmd)
            {
                case 212:
                    return 1;
                case 211:
                    return 2;
                case 210:
                    return 3;
                case 222:
                    return 4;
                case 245:
                    return 5;
                case 246:
                    return 6;
                case 247:
                    return 7;
                case 248:
                    return 8;
            }

            return 0;
        }

        /// <summary>
        /// Ignores sections shorter than three bytes. A section whose second byte has a zero low
        /// nibble starts a new buffer and discards any unfinished one. Other sections are appended
        /// only if a buffer already exists, so sections arriving before a first section are
        /// dropped.
        /// </summary>
        private void AddMultiSection(List<byte> pMsg, byte pidPage)
        {
            if (pMsg.Count < 3)
            {
                return;
            }

            if ((pMsg.ElementAt(1) & 0x0F) == 0x00) // First message
            {
                m_pMultiSectionMsg = new CMultiSectionMsg(pMsg, pidPage);
            }
            else
            {
                m_pMultiSectionMsg?.Append(pMsg, pidPage);
            }
        }

        /// <summary>
        /// Indexed as [page, id % 256]; entries stay null until Start creates them.
        /// </summary>
        private readonly CPidMonitor[,] m_PidMonitor = new CPidMonitor[NO_OF_PID_PAGES, 256];
        private readonly CPidMonitor[,] m_PpidMonitor = new CPidMonitor[NO_OF_PPID_PAGES, 256];

        /// <summary>
        /// Multi-section message being assembled, or null when none is in progress.
        /// </summary>
        private CMultiSectionMsg? m_pMultiSectionMsg;
    }
}

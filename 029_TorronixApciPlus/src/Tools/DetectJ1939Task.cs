/*
 * Detects a J1939 bus. It opens a raw RP1210 CAN connection with automatic baud and watches for a
 * frame whose identifier bytes match none of the ISO 15765 masks. Execute opens the connection,
 * creates the timer, starts the read thread and then the timer, and leaves the task Busy. Two
 * events can end the search: the read thread sees a non-matching frame and calls OnReceive, or the
 * timer calls OnTimeout. Both take the shared lock and check State, so only the first of them
 * disconnects and completes the task. Only OnReceive sets found, which is what GetResult reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tools
{
    /// <summary>
    /// Tests presence of J1939 architecture by listening for any J1939 CAN Ids
    /// </summary>
    internal class DetectJ1939Task : Task
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog("DetectJ1939Task"));

        private readonly int channel;
        private readonly Rp1210Adapter rp1210Adapter;
        private readonly uint speed;
        private readonly string pinSelection;

        /// <summary>
        /// Holds two parts of a 29-bit CAN id: the PF byte with its lowest bit cleared, and the two
        /// bits just above it, which the code labels RDP.
        /// </summary>
        private struct J1939Mask
        {
            public byte PF;
            public byte RDP;

            public J1939Mask(uint id)
            {
                // Example with 0x18DA0000: shifting gives 0x18DA, so PF = 0xDA & 0xFE = 0xDA. A
                // further shift gives 0x18, so RDP = 0x18 & 0x03 = 0.
                var ID = id >> 16;
                // The lowest PF bit is dropped, so ids that differ only in that bit, such as PF
                // 0xDA and 0xDB, give the same mask.
                PF = (byte)(ID & 0xfe);
                ID = ID >> 8;
                RDP = (byte)(ID & 0x03);
            }
        }

        private readonly Lock lockObject = new Lock();

        private bool found;
        private TimingTimer timer;
        private IRp1210Connection rp1210Connection;

        private Thread readThread;
        private bool @continue;
        private List<J1939Mask> j1939Masks;

        public DetectJ1939Task(int channel, Rp1210Adapter rp1210Adapter, uint speed, IEnumerable<uint> canIds,
            int priority, string pinSelection = null)
            : base(priority)
        {
            this.channel = channel;
            this.rp1210Adapter = rp1210Adapter;
            this.speed = speed;
            this.pinSelection = pinSelection;

            PopulateJ1939Masks(canIds);
        }

        private void PopulateJ1939Masks(IEnumerable<uint> ids)
        {
            j1939Masks = new List<J1939Mask>();
            // A null or empty id list falls back to the single mask built from 0x18DA0000 (PF
            // 0xDA, RDP 0).
            if (ids != null && ids.ToList().Count > 0)
            {
                var idsToUse = ids.ToList();
                foreach (var id in idsToUse) j1939Masks.Add(new J1939Mask(id));
            }
            else
            {
                j1939Masks.Add(new J1939Mask(0x18DA0000u));
            }
        }

        public override void Execute()
        {
            try
            {
                OpenConnection();
                CreateTimer();
                StartReadThread();
                // The timer starts after the read thread, so the timeout covers a thread that is
                // already reading.
                StartTimer();
                Set(TaskState.Busy);
            }
            catch (Exception e)
            {
                Set(e);
            }
        }

        private void OnReceive()
        {
            using (lockObject.EnterScope())
            {
                // Stopping the timer, together with the State check below, keeps OnTimeout from
                // disconnecting a second time.
                timer.Stop();
                found = true;

                // OnReceive runs on the read thread, so it does not join that thread. The thread
                // ends itself by clearing @continue after this returns.
                if (State != TaskState.Completed)
                {
                    CloseConnection();
                    Set(TaskState.Completed);
                }
            }
        }

        private void OnTimeout(object state)
        {
            using (lockObject.EnterScope())
            {
                if (State != TaskState.Completed)
                {
                    CloseConnection();
                    // Clears @continue and waits for the read thread, so no further ReadMessage
                    // calls follow the disconnect.
                    CloseReadThread();

                    Set(TaskState.Completed);
                }
            }
        }

        private void OpenConnection()
        {
            var s = GetProtocolString();
            rp1210Connection = rp1210Adapter.ClientConnect(rp1210Adapter.DeviceId, s, 1020, 1024, 0);

            log.State("Connected: {0} {1}", s, rp1210Connection.ToString());
        }

        private string GetProtocolString()
        {
            var connectionString = new Rp1210ConnectionString(Iso11898DataLinkLayer.Protocol);
            connectionString.AddParameter("Baud", "Auto");
            connectionString.AddParameter("Channel", channel.ToString());
            if (!string.IsNullOrEmpty(pinSelection))
                connectionString.AddParameter("PinSelection", pinSelection.ToString());

            // Extra connect parameters from the adapter's default settings are appended, except
            // Baud and Channel, so the values set above are not given twice.
            if (rp1210Adapter.GetDefaultAdapterSettings(Io.Protocol) is IRp1210Settings minimalSettings)
            {
                var parameters = minimalSettings.GetRp1210ConnectParameters(Io.Protocol);
                if (parameters != null)
                {
                    connectionString.AddRange(parameters.Where(p => 
                        !p.Name.Equals("Baud", StringComparison.OrdinalIgnoreCase) &&
                        !p.Name.Equals("Channel", StringComparison.OrdinalIgnoreCase)));
                }
            }
            
            return connectionString.ToString();
        }

        private void CloseConnection()
        {
            // The protocol string is rebuilt here only for the log entry.
            log.State("ClientDisconnect {0} {1}", GetProtocolString(), rp1210Connection.ToString());
            rp1210Connection.ClientDisconnect();
        }

        private void StartReadThread()
        {
            @continue = true;
            readThread = new Thread(ReadThread);
            readThread.Start();
        }

        private void CloseReadThread()
        {
            @continue = false;
            
            // Waits at most 1000 ms. A thread still running after that is only logged.
            if(!readThread.Join(1000))
                log.Warn("Thread still alive after 1000 ms.");
            
        }

        private void ReadThread()
        {
            var buffer = new byte[512];
            try
            {
                short ret;

                // A return code above 127 is treated as an RP1210 error. It throws into the catch
                // below and ends the read thread.
                if ((ret = rp1210Connection.SendCommand(3, Array.Empty<byte>(), 0)) > 127)
                {
                    throw new Rp1210Exception(Rp1210Function.SendCommand, ret, rp1210Connection,
                        rp1210Adapter as Communication.IAdapter);
                }

                do
                {
                    // A frame is inspected only while @continue is still true, so a frame read
                    // after the timeout has fired is ignored.
                    if ((ret = (short)rp1210Connection.ReadMessage(buffer, (short)buffer.Length, 1)) > 0 && @continue)
                    {
                        log.State("ReadMessage [{0}]", FormattedArray<byte>.Format("{0:X2}", ",", buffer, ret));

                        // A frame that matches none of the ISO 15765 masks is taken as J1939
                        // traffic.
                        if (NotAnIsoCanId(buffer))
                        {
                            log.State("Found J1939");
                            OnReceive();
                            @continue = false;
                        }
                    }
                } while (@continue);
            }
            catch (Exception e)
            {
                // Exceptions end the read thread and are only logged. The task is then completed
                // by OnTimeout.
                log.Warn(e);
            }
        }

        private bool NotAnIsoCanId(byte[] buffer)
        {
            if (buffer.Length < 7)
            {
                log.privateLog.Debug("Message to short, skip."); 
                return false;
            }

            var didNotMatch = true;

            foreach (var j1939Mask in j1939Masks)
            {
                // Byte 5 is compared through its low two bits and byte 6 with its low bit cleared.
                // With the default mask, byte 5 = 0x18 and byte 6 = 0xDA or 0xDB match, so that
                // frame is treated as ISO 15765.
                if (((buffer[5] & 0x03) == j1939Mask.RDP) && ((buffer[6] & 0xFE) == j1939Mask.PF))
                {
                    didNotMatch = false;
                    log.privateLog.Debug("This is an ISo15765 message.");
                    break;
                }
            }

            return didNotMatch;
        }

#pragma warning disable CA2263 // Prefer generic overload when type is known
        private void CreateTimer()
        {
            // OnTimeout runs when this timer elapses. It ends the search with found still false
            // unless a frame has already matched.
            timer = new TimingTimer(OnTimeout, 500, false, false, "Detect J1939 timeout");
        }

        private void StartTimer()
        {
            timer.Start();
        }
#pragma warning restore CA2263 // Prefer generic overload when type is known
        
        public J1939Result GetResult()
        {
            // Built from speed and channel only. It is null when the search ended by timeout or
            // error.
            if (found) return new J1939Result(speed, channel);

            return null;
        }
    }
}

/*
 * Reads the CAN bus speed that an RP1210 adapter detects on one channel. Execute connects with
 * Baud=Auto, starts a poll thread and leaves the task Busy. The thread asks for the speed up to
 * polltimes times, waiting 50 ms between tries, and stops at the first positive number. It then
 * disconnects and completes the task. Dispose sets the cancel event to cut the polling short and
 * waits up to 1 s for the thread. GetResult returns 0 until a speed has been parsed.
 */
using System;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.VocomII;

namespace Torronix.ApciPlus.Tools
{
    internal class DetectSpeedTask : Task
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(DetectSpeedTask)));

        private readonly Rp1210Adapter adapter;
        private readonly int channel;
        private readonly string pinSelection;
        private readonly ManualResetEvent cancelEvent = new ManualResetEvent(false);

        private uint result;
        private IRp1210Connection rp1210Connection;
        private Thread pollThread;
        /// <summary>
        /// 5 polls normally, 60 for a Vocom II adapter on channel 2. With 50 ms waits that is
        /// roughly 0.25 s or 3 s, plus the time for each query.
        /// </summary>
        private readonly int polltimes = 5;

        public DetectSpeedTask(Rp1210Adapter adapter, int channel, int priority, string pinSelection = null)
            : base(priority)
        {
            this.adapter = adapter;
            this.channel = channel;
            this.pinSelection = pinSelection;
            if (this.adapter is IVocom2 && this.channel == 2)
                polltimes = 60;
        }

        public override void Execute()
        {
            try
            {
                Connect();
                StartPollThread();
                Set(TaskState.Busy);
            }
            catch (Exception e)
            {
                Set(e);
            }
        }

        private string GetConnectionSpeed()
        {
            var buffer = new byte[17];
            // The reply goes into a 17-byte buffer. A return above 127 counts as failure and gives
            // an empty string, which the poll loop skips.
            if (rp1210Connection.SendCommand(45, buffer, 17) > 127)
                return String.Empty;
            return BytesToString(buffer);
        }

        public string BytesToString(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;

            // Stops at the first zero byte, so a buffer starting "500000" followed by zeros gives
            // "500000".
            var i = 0;
            for (; i < bytes.Length; i++)
            {
                if (bytes[i] == 0)
                {
                    break;
                }
            }

            // Latin1 turns each byte into exactly one character.
            return System.Text.Encoding.Latin1.GetString(bytes, 0, i).Trim(new[] { '\0' });
        }
        public override void Dispose()
        {
            base.Dispose();
            // A ManualResetEvent stays signalled, so every later WaitOne in the poll loop returns
            // at once.
            cancelEvent.Set();
            
            if (pollThread != null && !pollThread.Join(1000))
                log.Warn("Thread still alive after 1000 ms.");
            
        }

        private void StartPollThread()
        {
            pollThread = new Thread(PollThread);
            pollThread.Start();
        }

        public void PollThread(object state)
        {
            for (var i = 0; i < polltimes; i++)
            {
                var connectionSpeed = GetConnectionSpeed();

                if (connectionSpeed != String.Empty)
                {
                    // If parsing fails, result is set to 0 and polling continues.
                    uint.TryParse(connectionSpeed, out result);
                    if (result > 0)
                    {
                        log.State("Found speed = {0}", result);
                        break;
                    }
                }

                // True only after cancellation, which ends the loop early. Otherwise this is a 50
                // ms pause between polls.
                if (cancelEvent.WaitOne(50))
                    break;
            }

            // Runs however the loop ended, so the connection is closed and the task completed
            // whether or not a speed was found.
            log.State("Disconnect: {0} {1}", GetProtocolString(), rp1210Connection.ToString());
            rp1210Connection.ClientDisconnect();
            Set(TaskState.Completed);
        }

        private void Connect()
        {
            var connectionString = GetProtocolString();
            rp1210Connection = adapter.ClientConnect(adapter.DeviceId, connectionString, 1024, 1024, 0);

            log.State("Connected: {0} {1}", connectionString, rp1210Connection.ToString());
        }

        private string GetProtocolString()
        {
            var connectionString = new Rp1210ConnectionString(Iso11898DataLinkLayer.Protocol);
            connectionString.AddParameter("Baud", "Auto");
            connectionString.AddParameter("Channel", channel.ToString());
            // Only a null pin selection is left out. An empty string is still added as a
            // parameter.
            if (pinSelection != null)
                connectionString.AddParameter("PinSelection", pinSelection.ToString());

            // Connect parameters from the adapter's defaults are added, except Baud and Channel,
            // so the values set above are not given twice.
            if (adapter.GetDefaultAdapterSettings(Io.Protocol) is IRp1210Settings minimalSettings)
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

        public uint GetResult()
        {
            return result;
        }
    }
}

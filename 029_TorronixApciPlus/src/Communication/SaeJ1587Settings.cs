using System;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Communication
{
    /// <summary>
    /// Connection settings for SAE J1587.
    /// </summary>
    public class SaeJ1587Settings : ICommunicationSettings
    {
        /// <summary>
        /// Copy constructor. It creates new timing settings and copies the two scalar settings.
        /// </summary>
        private SaeJ1587Settings(SaeJ1587Settings settings)
        {
            TimingSettings = new SaeJ1587Timing(settings.TimingSettings);
            DsrHandlingInApci = settings.DsrHandlingInApci;
            J1708ModeRaw = settings.J1708ModeRaw;
        }

        /// <summary>
        /// J1708ModeRaw keeps its initializer value, true, in this constructor.
        /// </summary>
        public SaeJ1587Settings(SaeJ1587Timing timingSettings)
        {
            TimingSettings = timingSettings;
            DsrHandlingInApci = DsrHandling.CheckDsr;
        }

        /// <summary>
        /// Shared instance. Its properties have public setters, so changes show up for every user
        /// of Default; Clone it before changing anything.
        /// </summary>
        public static SaeJ1587Settings Default { get; } = new SaeJ1587Settings(SaeJ1587Timing.Default);

        /// <summary>
        /// Name of protocol
        /// </summary>
        public string Name
        {
            get
            {
                return "SaeJ1587 timing settings";
            }
        }

        /// <summary>
        /// Set timing parameters.
        /// </summary>
        public SaeJ1587Timing TimingSettings
        { get; set; }

        /// <summary>
        /// Set DSR handling
        /// </summary>
        public DsrHandling DsrHandlingInApci { get; set; }

        /// <summary>
        /// Enables J1708 Rp1210 mode (default = true).
        /// When disabled, messages of type "RAW" are received, which aren't formatted with the extra transmitting identifier
        /// </summary>
        public bool J1708ModeRaw { get; set; } = true;

        /// <summary>
        /// Requires the connection's carrier to be an RP1210 connection. Each command must return
        /// 0, and the first failure throws, so the commands after it are not sent.
        /// </summary>
        public void ApplySettings(IConnection connection)
        {            
            var info = connection.Info;

            var rp1210 = (info.Carrier as IRp1210Connection);

            if (rp1210 == null)
            {
                throw new NullReferenceException("Carrier is not RP1210.");
            }

            // true selects 0, RAW. false selects 1, RP1210 mode.
            byte mode = (byte)(J1708ModeRaw ? 0 : 1); //"RAW" or "RP1210"


            var ret = rp1210.SendCommand((short)Command.SetJ1708Mode, new byte[] { mode }, 1);
            if (ret != 0)
            {
                throw new System.Exception(string.Format("SendCommand(SetJ1708Mode) returned {0}", ret));
            }

            ret = rp1210.SendCommand((short)Command.SetMessageReceive, new byte[] { 0x01, 0x00 }, 1);

            if (ret != 0)
            {
                throw new System.Exception(string.Format("SendCommand(SetMessageReceive) returned {0}", ret));
            }
            
            // Set the blocking timeout so that the UI doesn't block the response thread for too long.
            ret = rp1210.SendCommand((short)Command.SetBlockingTimeout, new byte[] { 50, 10 }, 2);
            if (ret != 0)
            {
                throw new System.Exception(string.Format("SendCommand(SetBlockingTimeout) returned {0}", ret));
            }
        }

        #region ISettings Members

        public ISettings Clone()
        {
            return new SaeJ1587Settings(this);
        }

        #endregion

        #region ICloneable Members

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        public IProtocol AdapterProtocol
        {
            get { return SaeJ1587.Protocol; }
        }

        /// <summary>
        /// Empty, so Connection's settings log adds nothing for J1587.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}

using System;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    /// <summary>
    /// Facade over one FrameServer: every service, parameter and timing view is read from that
    /// server, so members other than Dispose must not be used after Dispose has cleared it.
    /// </summary>
    public class NetworkLayerHandler : ICommunicationServices, IProtocolParameterSettingServices, IFlowControlServices, IProtocol, ITimeable, IMonitorable, IDisposable, IReadErrorable, IGenericFlowControl, IErrorInjectable
    {
        internal static BothLogs log = new BothLogs(new DoubleLog(typeof(NetworkLayerHandler)));

        private FrameServer m_frameServer;

        /// <summary>
        /// Duration_* values index the durations kept by the TimeMonitor; PduTransmitter adds one
        /// per frame type, and Duration_BetweenFFandCFSends pairs Leave_FFSend with Enter_CFSend.
        /// </summary>
        internal const int Duration_SFSend = 0;
        internal const int Duration_FFSend = 1;
        internal const int Duration_CFSend = 2;
        internal const int Duration_FCSend = 3;
        internal const int Duration_BetweenFFandCFSends = 4;
        internal const int Duration_BetweenCFSends = 5;
        internal const int Duration_BetweenFFSendAndFCRec = 6;
        internal const int Duration_PreSend = 7;
        internal const int Duration_PostSend = 8;

        internal const int Enter_SFSend = 0;
        internal const int Leave_SFSend = 1;
        internal const int Enter_FFSend = 2;
        internal const int Leave_FFSend = 3;
        internal const int Enter_CFSend = 4;
        internal const int Leave_CFSend = 5;
        internal const int Enter_FCSend = 6;
        internal const int Leave_FCSend = 7;
        internal const int Enter_FCRec = 8;
        internal const int Enter_PreSend = 9;
        internal const int Leave_PreSend = 10;
        internal const int Enter_PostSend = 11;
        internal const int Leave_PostSend = 12;

        /// <summary>
        /// Creates the Iso15765 protocol, using the specified CAN data link layer.
        /// And by using default <see cref="Iso15765Settings.Default"/>.
        /// </summary>
        /// <param name="dataLinkLayer">The data link layer to be used by the N_PDU transmitter.</param>
        public NetworkLayerHandler(ILogicalLinkControlServices dataLinkLayer)
            : this(dataLinkLayer, Iso15765Settings.Default)
        {
        }

        /// <summary>
        /// Creates the Iso15765 protocol, using the specified CAN data link layer.
        /// And by using the sepecified <see cref="Iso15765Settings"/>.
        /// </summary>
        /// <param name="dataLinkLayer">The data link layer to be used by the N_PDU transmitter.</param>
        /// <param name="settings">The Iso15765 settings to be used.</param>
        public NetworkLayerHandler(ILogicalLinkControlServices dataLinkLayer, IIso15765Settings settings)
        {
            // A null settings argument falls back to the default settings, so both constructors
            // always end up with a usable FrameServer.
            if (settings == null)
            {
                settings = Iso15765Settings.Default;
            }
            m_frameServer = new FrameServer(dataLinkLayer, settings);
        }

        public void Dispose()
        {
            // Dispose can be called more than once; the reference is cleared, so later property
            // reads such as IsConnected throw NullReferenceException instead of reaching a
            // disposed server.
            if (m_frameServer != null)
            {
                m_frameServer.Dispose();
                m_frameServer = null;
            }
        }

        #region ICommunicationServices Members

        public string Name
        {
            get
            {
                return "ISO 15765-2";
            }
        }

        public string Description
        {
            get
            {
                return "ISO 15765 Network Layer";
            }
        }

        public bool IsConnected
        {
            get
            {
                return m_frameServer.IsConnected;
            }
        }

        public IUSData USData
        {
            get
            {
                return m_frameServer;
            }
        }

        public IUSDataFF USDataFF
        {
            get
            {
                return m_frameServer.m_firstFrameServer;
            }
        }



        public int MaxMessageLength
        {
            get
            {
                // 4095 is the largest length that fits the 12-bit length field of a first frame.
                return 4095;
            }
        }

        public IAdvancedFlowControl AdvancedFlowControl
        {
            get
            {
                return m_frameServer.AdvancedFlowControl;
            }
        }

        public IFlowControl FlowControl
        {
            get
            {
                return m_frameServer.FlowControl;
            }
        }

        public IChangeParameter ChangeParameter
        {
            get
            {
                return m_frameServer.m_parameterServer;
            }
        }

        /// <summary>
        /// Overrides all existing block size and separation time min values
        /// for all already registered addresses and set this values as default
        /// for all addresses that are not registered yet.
        /// </summary>
        /// <param name="blockSize">Decimal value from 0 to 255.</param>
        /// <param name="separationTimeMin">Hexadecimal values between 00 - 7F, F1 - F9.</param>
        public void Change(byte blockSize, byte separationTimeMin)
        {
            // Throws ArgumentOutOfRangeException when separationTimeMin lies outside 0x00-0x7F and
            // 0xF1-0xF9; block size is not checked.
            m_frameServer.m_parameterServer.Change(blockSize, separationTimeMin);
        }

        public IConfiguration Configuration
        {
            get
            {
                return m_frameServer.Configuration;
            }
        }

        public ITiming Timing
        {
            get
            {
                return m_frameServer.Timing;
            }
        }

        public IStatistics Statistics
        {
            get
            {
                return m_frameServer.Statistics;
            }
        }

        /// <summary>
        /// The Monitor provides information on how long time different steps takes.
        /// </summary>
        public TimeMonitor Monitor
        {
            get
            {
                return m_frameServer.m_monitor;
            }
        }

        /// <summary>
        /// True if Blocking sends shall be used instead of normal datalink request confirms.
        /// This will only have effect if the datalink layer is a "Handlers.Iso11898.DatalinkLayer.IBlockingIso11898".
        /// That is currently the LocalHandler of ISO 11898.
        /// </summary>
        public bool AdaptiveBlockingSends
        {
            get
            {
                return m_frameServer.AdaptiveBlockingSends;
            }
            set
            {
                m_frameServer.AdaptiveBlockingSends = value;
            }
        }

        #region IReadErrorable Members

        /// <summary>
        /// GetReadError returns an exception if the communication layer has reported
        /// an error. If no error has been reported null will be returned.
        /// The internal error queue is then emptied.
        /// </summary>
        /// <param name="timeIntervalMs">the given time is only used for backward compatibility and is ignored.</param>
        public Exception GetReadError(UInt32 timeIntervalMs)
        {
            // The interval argument is handed on unchanged; per the summary it has no effect.
            return m_frameServer.GetReadError(timeIntervalMs);
        }

        #endregion

        #region test
        /// <summary>
        /// These switches set static members of Transmission, so they act on every handler in the
        /// process, not only this instance.
        /// </summary>
        bool IErrorInjectable.EnableErrorInjection
        {
            get
            {
                return Transmission.ErrorInjection;
            }
            set
            {
                Transmission.ErrorInjection = value;
            }
        }

        ErrorInjectionType IErrorInjectable.ErrorInjectionType
        {
            get
            {
                return Transmission.ErrorInjectionType;
            }
            set
            {
                Transmission.ErrorInjectionType = value;
            }
        }

        int IErrorInjectable.InjectAfterIndex
        {
            get
            {
                return Transmission.InjectAfterIndex;
            }
            set
            {
                Transmission.InjectAfterIndex = value;
            }
        }

        int IErrorInjectable.NumberOfInjections
        {
            get
            {
                return Transmission.NumberOfInjections;
            }
            set
            {
                Transmission.NumberOfInjections = value;
            }
        }
        #endregion

        #region test
        /// <summary>
        /// Sets how many repeated waits for acknowledge that must be received
        /// before the consecutive frames are sent by a receiver.
        /// </summary>
        public int NumberOfWaitsBeforeCts
        {
            get
            {
                // Also static on Reception, so the value is shared by all handlers.
                return Reception.NumberOfWaitsBeforeCts;
            }
            set
            {
                Reception.NumberOfWaitsBeforeCts = value;
            }
        }
        #endregion

        #endregion

    }
}

/*
 * Sends one N_PDU through the CAN data link layer and records the result on that PDU. Each send
 * can choose a blocking confirm, used when the caller asks for it and the data link's L_Data
 * supports blocking; otherwise it uses the normal request-confirm call. When a monitor is attached
 * and switched on, enter and leave clocks are recorded around the send, along with durations per
 * frame kind. The first consecutive frame after a first frame also records the gap since that
 * first frame. Every completed send adds its elapsed time to a running total, and N_AsAverage
 * reports the mean per confirmed PDU.
 */
using System.Runtime.CompilerServices;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Utilities;

[assembly: InternalsVisibleTo("Tests.Handlers.Iso15765.NetworkLayer.LocalHandler")]

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    internal class PduTransmitter
    {
        public TimeMonitor m_monitor;
        /// <summary>
        /// Measures in 100-nanosecond units, which N_AsAverage converts to milliseconds.
        /// </summary>
        private Stopwatch m_watch = new Stopwatch(Stopwatch.TimeUnit.Hnsecs);

        public PduTransmitter(ILogicalLinkControlServices dataLinkLayer)
        {
            this.dataLinkLayer = dataLinkLayer;
            // Stays null when L_Data does not implement IBlockingIso11898, and every send then
            // uses the normal confirm path.
            blockingCan = dataLinkLayer.L_Data as IBlockingIso11898;
        }

        /// <summary>
        /// Updated only while the monitor is on, and only by single, first and consecutive frames,
        /// so a flow control frame between a first frame and its consecutive frame keeps it set.
        /// </summary>
        private bool m_isPreviousFrameFirst;
        private ILogicalLinkControlServices dataLinkLayer;
        private IBlockingIso11898 blockingCan;
        private int m_noOfConfirmedPdus;
        private long m_N_As100nsTotal;
        private const int N_AsTimeout = 5000;

        public bool Send(N_PDU pdu, bool unconditionalBlocking)
        {
            m_watch.Restart();
            if (m_monitor != null && m_monitor.IsOn)
            {
                // Exact type comparison, so a type derived from these frame kinds would record no
                // timing.
                if (pdu.GetType() == typeof(SingleFrame))
                {
                    // Single frame request
                    m_isPreviousFrameFirst = false;
                    m_monitor.Clock(NetworkLayerHandler.Enter_SFSend);
                }
                else if (pdu.GetType() == typeof(FirstFrame))
                {
                    m_isPreviousFrameFirst = true;
                    // First frame request
                    m_monitor.Clock(NetworkLayerHandler.Enter_FFSend);
                }
                else if (pdu.GetType() == typeof(FlowControlFrame))
                {
                    // Flow control
                    m_monitor.Clock(NetworkLayerHandler.Enter_FCSend);
                }
                else if (pdu.GetType() == typeof(ConsecutiveFrame))
                {
                    // Consecutive frame
                    m_monitor.Clock(NetworkLayerHandler.Enter_CFSend);
                    // Only the first consecutive frame after a first frame measures from
                    // Leave_FFSend; every later one measures from the previous Leave_CFSend.
                    if (m_isPreviousFrameFirst)
                    {
                        // The time between the End of a first frame and a consecutive frame
                        m_monitor.Add(NetworkLayerHandler.Duration_BetweenFFandCFSends, NetworkLayerHandler.Leave_FFSend, NetworkLayerHandler.Enter_CFSend);
                        m_isPreviousFrameFirst = false;
                    }
                    else
                    {
                        m_monitor.Add(NetworkLayerHandler.Duration_BetweenCFSends, NetworkLayerHandler.Leave_CFSend, NetworkLayerHandler.Enter_CFSend);
                    }
                }
            }

            RequestResult result;
            if (unconditionalBlocking && blockingCan != null)
            {
                result = blockingCan.BlockingRequestConfirm(pdu.identifier, pdu.dlc, pdu.data);
            }
            else
            {
                result = dataLinkLayer.L_Data.RequestConfirm(pdu.identifier, pdu.dlc, pdu.data);
            }

            if (m_monitor != null && m_monitor.IsOn)
            {
                if (pdu.GetType() == typeof(SingleFrame))
                {
                    // Single frame request
                    m_monitor.Clock(NetworkLayerHandler.Leave_SFSend);
                    m_monitor.Add(NetworkLayerHandler.Duration_SFSend, NetworkLayerHandler.Enter_SFSend, NetworkLayerHandler.Leave_SFSend);
                }
                else if (pdu.GetType() == typeof(FirstFrame))
                {
                    // First frame request
                    m_monitor.Clock(NetworkLayerHandler.Leave_FFSend);
                    m_monitor.Add(NetworkLayerHandler.Duration_FFSend, NetworkLayerHandler.Enter_FFSend, NetworkLayerHandler.Leave_FFSend);
                }
                else if (pdu.GetType() == typeof(FlowControlFrame))
                {
                    // Flow control
                    m_monitor.Clock(NetworkLayerHandler.Leave_FCSend);
                    m_monitor.Add(NetworkLayerHandler.Duration_FCSend, NetworkLayerHandler.Enter_FCSend, NetworkLayerHandler.Leave_FCSend);
                }
                else if (pdu.GetType() == typeof(ConsecutiveFrame))
                {
                    // Consecutive frame
                    m_monitor.Clock(NetworkLayerHandler.Leave_CFSend);
                    m_monitor.Add(NetworkLayerHandler.Duration_CFSend, NetworkLayerHandler.Enter_CFSend, NetworkLayerHandler.Leave_CFSend);
                }
            }

            if (result.TransferStatus == TransferStatus.NotComplete)
            {
                NetworkLayerHandler.log.privateLog.State("Datalink layer request failed.");
                pdu.State = N_PDU.PduState.RequestFailed;
                // Stop. Wait until the N_PDU has been resolved
                return false;
            }

            // Any status other than Complete or NotComplete is also treated as a failed request.
            if (result.TransferStatus == TransferStatus.Complete)
            {
                pdu.State = N_PDU.PduState.TransmitConfirmed;
                m_noOfConfirmedPdus++;
                // Only confirmed sends count toward the average; failed sends add neither time nor
                // count.
                m_N_As100nsTotal += m_watch.Time;
            }
            else
            {
                NetworkLayerHandler.log.privateLog.State("Unexpected TransferStatus: {0}.", result.TransferStatus);

                pdu.State = N_PDU.PduState.RequestFailed;
                return false;
            }

            return true;
        }

        public int N_AsAverage
        {
            get
            {
                if (m_noOfConfirmedPdus > 0)
                {
                    // Integer division at each step: for example 3 PDUs totalling 45000 ticks give
                    // 4500 µs, then 4 ms, then 1 ms per PDU.
                    return (int)(m_N_As100nsTotal / 10 / 1000 / m_noOfConfirmedPdus);
                }
                return 0;
            }
        }
    }
}

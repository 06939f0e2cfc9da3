/*
 * Adapts a DoIP network layer to the ISO 15765 USData interfaces so that diagnostic code built on
 * ISO 15765 can run over DoIP. Requests pass through with the address type translated. The DoIP
 * indication and confirm events are turned into USData callbacks, with results mapped by
 * Iso13400Utility and a tick-based timestamp added. A read error is available only when the
 * wrapped layer is an Rp1210Handler.
 */
using System;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Common.RP1210;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    class Iso15765NetworkLayerOnIso13400 : Communication.Iso15765.NetworkLayer.ICommunicationServices, IUSData, IUSDataFF, IReadErrorable
    {
        private IIso13400NetworkLayer iso13400;
        private USDataFF.IndicationDelegate usdataFFIndication;
        private USData.IndicationDelegate usdataIndication;
        private USData.ConfirmDelegate confirm;

        public Iso15765NetworkLayerOnIso13400(IIso13400NetworkLayer iso13400)
        {
            this.iso13400 = iso13400;
            this.iso13400.Confirm += iso13400_Confirm;
            this.iso13400.Indication += iso13400_Indication;
        }

        private void iso13400_Indication(object sender, ushort sa, ushort ta, DoIp_TaType taType, byte[] messageData,
            uint length, DoIp_Result result)
        {
            // Any target type other than physical is mapped to functional.
            var ai = new AI(sa, ta, taType == DoIp_TaType.Physical ? ApciPlus.Utilities.TAType.Physical : ApciPlus.Utilities.TAType.Functional);
            if (usdataIndication != null)
            {
                usdataIndication(MessageType.Diagnostics, ai, messageData, length,
                    Iso13400Utility.DoipResultToResult(result), 
                    (uint)DateTime.Now.Ticks);
            }
        }

        private void iso13400_Confirm(object sender, ushort sa, ushort ta, DoIp_TaType taType, DoIp_Result result,
            System.Exception e)
        {
            var ai = new AI(sa, ta, taType == DoIp_TaType.Physical ? ApciPlus.Utilities.TAType.Physical : ApciPlus.Utilities.TAType.Functional);

            if (confirm != null)
            {
                confirm(MessageType.Diagnostics, ai, Iso13400Utility.DoipResultToResult(result),
                    (uint) System.DateTime.Now.Ticks,
                    result != DoIp_Result.Ok ? new DoipNegativeConfirmException(result, e) : null);
            }
        }


        /// <summary>
        /// Always reports connected, whatever the state of the wrapped layer.
        /// </summary>
        public bool IsConnected { get { return true; } }

        public IUSData USData { get { return this; } }

        public IUSDataFF USDataFF { get { return this; } }

        /// <summary>
        /// Imposes no length limit of its own.
        /// </summary>
        public int MaxMessageLength { get { return Int32.MaxValue; } }

        event USData.IndicationDelegate IUSData.Indication
        {
            add { usdataIndication += value; }
            remove { usdataIndication -= value; }
        }

        event USData.ConfirmDelegate IUSData.Confirm
        {
            add { confirm += value; }
            remove { confirm -= value; }
        }


        void IUSData.Request(MessageType messageType, ApciPlus.Utilities.AI ai, byte[] messageData, UInt32 length)
        {
            // Any address type other than physical is sent as functional.
            iso13400.Request(ai.SA, ai.TA,
                ai.TAType == ApciPlus.Utilities.TAType.Physical ? DoIp_TaType.Physical : DoIp_TaType.Functional,
                messageData, length);
        }

        event USDataFF.IndicationDelegate IUSDataFF.Indication
        {
            add { usdataFFIndication += value; }
            remove { usdataFFIndication -= value; }
        }
        
        /// <summary>
        /// Returns null whenever the wrapped layer is not an Rp1210Handler.
        /// </summary>
        public Exception GetReadError(uint timeIntervalMs)
        {
            var rp1210 = iso13400 as Rp1210Handler;
            return rp1210?.GetReadError(timeIntervalMs);
        }
    }
}

/*
 * Relays first-frame indications: Invoke passes the message type, address, announced length and
 * timestamp straight to Indication subscribers and does nothing when there are none, and Dispose
 * has nothing to release.
 */
using System;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
    class FirstFrameServer : IDisposable, IUSDataFF
    {
        public FirstFrameServer()
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion IDisposable Members

        public void Invoke(MessageType mType, AI n_ai, uint length, uint timeStamp)
        {
            Indication?.Invoke(mType, n_ai, length, timeStamp);
        }

        public event USDataFF.IndicationDelegate Indication;
    }
}

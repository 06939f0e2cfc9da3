/*
 * Describes an Ethernet connection. It holds the RP1210 connection as its carrier and reports
 * itself connected from construction until Dispose or SetDisconnected clears the flag. It has a
 * fixed description, returns no Connection object, and reports wireless as not supported.
 */
using System;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Communication.Ethernet
{
    internal class EthernetConnectionInfo : IConnectionInfo
    {
        public EthernetConnectionInfo(IRp1210Connection rp1210Connection)
        {
            Carrier = rp1210Connection;
            IsConnected = true;
        }

        #region Implementation of IConnectionInfo

        public bool IsConnected
        {
            get;
            private set;
        }

        public string Description
        {
            get
            {
                return "Ethernet Connection";
            }
        }

        /// <summary>
        /// PassThru dependent channel. Do not use this parameter!
        /// </summary>
        public ICarrier Carrier
        {
            get; private set;
        }

        public Connection Connection
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IDIsposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // After disposal Carrier is null, so any code that casts and uses it, such as
            // EthernetConnection.Close, must run first.
            if (disposing)
            {
                IsConnected = false;
                Carrier = null;
            }
        }
        #endregion

        public WirelessState IsWireless()
        {
            return WirelessState.NotSupported;
        }

        /// <summary>
        /// Clears only the flag; unlike Dispose, it leaves Carrier set.
        /// </summary>
        public void SetDisconnected()
        {
            IsConnected = false;
        }
    }
}

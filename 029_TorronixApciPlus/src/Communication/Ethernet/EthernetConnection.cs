/*
 * Wraps an RP1210 connection as an IConnection for the Ethernet path. The constructor numbers the
 * connection from a process-wide counter, stores the adapter and settings, and wraps the RP1210
 * object in an EthernetConnectionInfo. That object's Carrier is what Close later uses to
 * disconnect the client. Dispose raises Closing and Closed, calls Close, drops references and
 * handlers, and then disposes the info. Hardware status queries go to the adapter, and the
 * not-responding event is raised on request.
 */
using System;
using System.Linq;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;

namespace Torronix.ApciPlus.Communication.Ethernet
{
    internal class EthernetConnection : IConnection
    {
        private static readonly BothLogs log = new(new DoubleLog(typeof(EthernetConnection)));

        private bool disposedValue;

        /// <summary>
        /// Shared by all instances and only ever incremented, so numbers start at 1 and are not
        /// reused after a connection is disposed.
        /// </summary>
        private static int ConnectionCount = 0;

        public EthernetConnection(IAdapter adapter, IRp1210Connection rp1210Connection, IConnectionSettings connectionSettings)
        {
            using var privateLog = log.privateLog.Constructor();

            // Pre-increment means the first connection gets 1 and the second gets 2.
            Number = ++ConnectionCount;
            Adapter = adapter;
            Settings = connectionSettings;

            Info = new EthernetConnectionInfo(rp1210Connection);
        }

        public event SettingsAppliedDelegate SettingsApplied;

        #region Implementation of IConnection

        public int Number
        {
            get; private set;
        }

        public string Name
        {
            // Example: an adapter named "Alpha Link 2" used by the third connection gives
            // "Alpha#3"; with no adapter the prefix is "XXXX".
            get { return $"{GetShortAdapterName()}#{Number}"; }
        }

        public IAdapter Adapter
        {
            get; private set;
        }

        public IProtocol Protocol
        {
            get
            {
                return EthernetProtocol.Protocol;
            }
        }

        public IConnectionInfo Info
        {
            get; private set;
        }

        public IConnectionSettings Settings
        {
            get; private set;
        }

        public bool IsChildConnection => false;

        public uint OriginalBusSpeed => throw new NotImplementedException();

        public void AddChildConnection(IConnection connection) => throw new NotImplementedException();

        public void ApplySettings() => throw new NotImplementedException();

        /// <summary>
        /// The cast assumes Carrier still holds the IRp1210Connection passed to the constructor.
        /// Close therefore has to run before Info is disposed, because disposing Info sets Carrier
        /// to null.
        /// </summary>
        public void Close()
        {
            using var privateLog = log.privateLog.Method();

            Closing?.Invoke(this);

            ((IRp1210Connection)Info.Carrier).ClientDisconnect();
        }

        public IConnectionInfo ConnectChild(IProtocol protocol) => throw new NotImplementedException();

        public IConnectionInfo ConnectChild(IProtocol protocol, IAdapterSettings settings) => throw new NotImplementedException();

        /// <summary>
        /// Needs Adapter to be set, so this cannot be called after Dispose, which nulls Adapter.
        /// </summary>
        public IHardwareStatus GetHardwareStatus()
        {
            return Adapter.GetHardwareStatus(this);
        }

        public event ConnectionClosedDelegate Closed;

        public event ConnectionClosedDelegate Closing;

        public event HardwareNotRespondingDelegate HardwareNotResponding;

        /// <summary>
        /// Lets code outside this class raise HardwareNotResponding; if no handler is attached,
        /// nothing happens.
        /// </summary>
        public void OnHardwareNotResponding()
        {
            HardwareNotResponding?.Invoke();
        }

        public bool Resume() => throw new NotImplementedException();

        public void Suspend() => throw new NotImplementedException();

        #endregion

        private string GetShortAdapterName()
        {
            string shortName = null;
            if (Adapter != null)
            {
                // Split always returns at least one element for a non-null name, so only a missing
                // adapter reaches the fallback. An empty name gives an empty prefix, for example
                // "#2".
                shortName = Adapter.Name.Split(' ').FirstOrDefault();
            }
            return shortName ?? "XXXX";
        }

        #region IDisposable Support

        /// <summary>
        /// disposedValue makes repeated calls do nothing; a call with disposing false only sets the
        /// flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Closing?.Invoke(this);
                    Closed?.Invoke(this);

                    // Close runs while the handlers and Info are still in place, because it raises
                    // Closing and reads Info.Carrier.
                    Close();

                    Adapter = null;
                    Settings = null;
                    Closing = null;
                    Closed = null;
                    SettingsApplied = null;
                    HardwareNotResponding = null;

                    // Disposing Info clears its Carrier and marks it disconnected, which is why
                    // this step comes after Close.
                    Info.Dispose();
                    Info = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// True once Dispose(bool) has run, whether disposing was true or false.
        /// </summary>
        public bool IsConnectionDisposed()
        {
            return disposedValue;
        }
        #endregion
    }
}

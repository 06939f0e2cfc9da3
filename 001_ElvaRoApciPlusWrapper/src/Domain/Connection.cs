/*
 * Adapts a library connection to the wrapper's IConnection. Number, Name, IsChildConnection and
 * OriginalBusSpeed read straight through. Adapter, Protocol, Info and Settings are mapped to
 * wrapper types on every read, so each access maps again and nothing is cached. Close, Suspend,
 * Resume and Dispose forward to the wrapped connection. The constructor relays the library's
 * HardwareNotResponding notice as a standard EventHandler event, with this wrapper as sender.
 */
using AutoMapper;
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    // CA1063 - justification
    // The following constructor needs mapperService to translate incoming APCI+ data
    // structures to their wrapper domain counterparts
#pragma warning disable CA1063
    internal class Connection : IConnection
    {
        internal Torronix.ApciPlus.Communication.IConnection Wrapped { get; }

        private readonly IMapperBase mapper;

        /// <summary>
        /// Both arguments are checked before the subscription, so a null throws
        /// ArgumentNullException and never reaches the += line.
        /// </summary>
        internal Connection(IMapperBase mapperService, Torronix.ApciPlus.Communication.IConnection wrapped)
        {
            ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
            ArgumentNullException.ThrowIfNull(wrapped, nameof(wrapped));

            mapper = mapperService;
            Wrapped = wrapped;
            Wrapped.HardwareNotResponding += Wrapped_HardwareNotResponding;
        }

        public int Number => Wrapped.Number;

        public string Name => Wrapped.Name;

        public IAdapter Adapter => mapper.Map<IAdapter>(Wrapped.Adapter);
        public IProtocol Protocol => mapper.Map<IProtocol>(Wrapped.Protocol);
        public IConnectionInfo Info => mapper.Map<IConnectionInfo>(Wrapped.Info);
        public IConnectionSettings Settings => mapper.Map<IConnectionSettings>(Wrapped.Settings);
        public bool IsChildConnection => Wrapped.IsChildConnection;
        public uint OriginalBusSpeed => Wrapped.OriginalBusSpeed;

        public void Close()
        {
             Wrapped.Close();
        }

        public void Suspend()
        {
            Wrapped.Suspend();
        }

        public bool Resume()
        {
            return Wrapped.Resume();
        }

        public void Dispose()
        {
            Wrapped.Dispose();
        }

        public event EventHandler HardwareNotResponding;

        /// <summary>
        /// Bridges the library's parameterless event to EventHandler; the null-conditional call
        /// does nothing when no handler is attached.
        /// </summary>
        private void Wrapped_HardwareNotResponding()
        {
            HardwareNotResponding?.Invoke(this, EventArgs.Empty);
        }
    }
#pragma warning restore CA1063
}

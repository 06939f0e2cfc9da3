using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    /// <summary>
    /// Extends the RP1210B settings with the remote device address and the TLS choice. UseSsl is
    /// true unless a useSsl argument sets it, or the copy constructor takes it from the source.
    /// </summary>
    public class Vocom2Rp1210ClienAdapterSettings : Rp1210BAdapterSettings, IRp1210Settings, ICanFdAdapter
    {
        /// <summary>
        /// Ip addresss/endpoint of the remote client, e.g. vocom 2 device.
        /// </summary>
        public IPAddress IpAddress { get; }

        /// <summary>
        /// Sets whether the client should use ssl (tls) or not when connecting to the remote server
        /// </summary>
        public bool UseSsl { get; }

        /// <inheritdoc/>
        public uint DataPhaseBussSpeed { get; set; }

        /// <inheritdoc/>
        public bool IgnoreMultipleClients { get; set; }

        /// <summary>
        /// Creates an <see cref="Vocom2Rp1210ClienAdapterSettings"/> with default bus speeds.
        /// </summary>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress)
            : base(500000u)
        {
            // The same address-and-TLS initialisation is repeated in each base-chained
            // constructor. A new constructor must set both, or IpAddress stays null.
            IpAddress = new IPAddress(ipAddress);
            UseSsl = true;
        }

        /// <summary>
        /// Creates an RP1210B adapter settings instance with default txBufSize and rxBufSize.
        /// </summary>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        /// <param name="busSpeed">The bus speed to be used for the communication.</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress, uint busSpeed)
            : base(busSpeed)
        {
            IpAddress = new IPAddress(ipAddress);
            UseSsl = true;
        }

        /// <summary>
        /// Creates an RP1210B adapter settings instance.
        /// </summary>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        /// <param name="busSpeed">The bus speed to be used for the communication.</param>
        /// <param name="txBufSize">The size of the transmission buffer.</param>
        /// <param name="rxBufSize">The size of the receive buffer.</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress, uint busSpeed, int txBufSize, int rxBufSize)
            : base(busSpeed, txBufSize, rxBufSize)
        {
            IpAddress = new IPAddress(ipAddress);
            UseSsl = true;
        }

        /// <summary>
        /// Creates an RP1210B adapter settings with default txBufSize and rxBufSize.
        /// </summary>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        /// <param name="busSpeed">The bus speed to be used for the communication.</param>
        /// <param name="setAllFiltersToPass">True to set all filters to pass, false otherwise</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress, uint busSpeed, bool setAllFiltersToPass)
            : base(busSpeed, setAllFiltersToPass)
        {
            IpAddress = new IPAddress(ipAddress);
            UseSsl = true;
        }

        /// <summary>
        /// Creates an RP1210B adapter settings with default txBufSize and rxBufSize.
        /// </summary>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        /// <param name="busSpeed">The bus speed to be used for the communication.</param>
        /// <param name="setAllFiltersToPass">True to set all filters to pass, false otherwise</param>
        /// <param name="useSsl">Sets whether to use SSL/TLS or not.</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress, uint busSpeed, bool setAllFiltersToPass, bool useSsl) : this(ipAddress, busSpeed, setAllFiltersToPass)
        {
            // This runs after the chained constructor has set UseSsl to true, so the argument
            // overrides that default.
            UseSsl = useSsl;
        }

        /// <summary>
        /// Creates an RP1210B adapter settings instance with the given bus speed also used as data phase bus speed.
        /// </summary>
        /// <param name="busSpeed">The bus speed to be used for the communication.</param>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        /// <param name="useSsl">Sets whether to use SSL/TLS or not.</param>
        /// <param name="ignoreMultipleClients">True if this client will disconnect other clients if they are connected to the server. False to fail connection if another client is already connected.</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress, bool useSsl, uint busSpeed, bool ignoreMultipleClients = true) : this(ipAddress, busSpeed)
        {
            // This constructor alone sets DataPhaseBussSpeed and IgnoreMultipleClients. It reuses
            // busSpeed for the data phase, so 500000 gives 500000 for both phases. The other
            // constructors leave these at 0 and false until they are assigned.
            UseSsl = useSsl;
            DataPhaseBussSpeed = busSpeed;
            IgnoreMultipleClients = ignoreMultipleClients;
        }

        /// <summary>
        /// Creates an RP1210B adapter settings with default txBufSize and rxBufSize.
        /// </summary>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        /// <param name="busSpeed">The bus speed to be used for the communication.</param>
        /// <param name="setAllFiltersToPass">True to set all filters to pass, false otherwise</param>
        /// <param name="inclusiveFiltering">True to use inclusive filtering, false otherwise.</param>
        /// <param name="echoOn">True to turn on echo, false otherwise.</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress, uint busSpeed, bool setAllFiltersToPass, bool inclusiveFiltering, bool echoOn)
            : base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn)
        {
            IpAddress = new IPAddress(ipAddress);
            UseSsl = true;
        }

        /// <summary>
        /// Creates an RP1210B adapter settings instance.
        /// </summary>
        /// <param name="ipAddress">Ip address string value, giving it a value that cannot be typed into an Ip address will be an unhandled runtime exception.</param>
        /// <param name="busSpeed">The bus speed to be used for the communication.</param>
        /// <param name="setAllFiltersToPass">True to set all filters to pass, false otherwise</param>
        /// <param name="inclusiveFiltering">True to use inclusive filtering, false otherwise.</param>
        /// <param name="echoOn">True to turn on echo, false otherwise.</param>
        /// <param name="txBufSize">The size of the transmission buffer.</param>
        /// <param name="rxBufSize">The size of the receive buffer.</param>
        public Vocom2Rp1210ClienAdapterSettings(string ipAddress, uint busSpeed, bool setAllFiltersToPass, bool inclusiveFiltering, bool echoOn, int txBufSize, int rxBufSize)
            : base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn, txBufSize, rxBufSize)
        {
            IpAddress = new IPAddress(ipAddress);
            UseSsl = true;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public Vocom2Rp1210ClienAdapterSettings(Rp1210BAdapterSettings other) : base(other)
        {
            // When other is only an Rp1210BAdapterSettings, only the base fields are copied.
            // IpAddress stays null, UseSsl false, DataPhaseBussSpeed 0 and IgnoreMultipleClients
            // false.
            if (other is Vocom2Rp1210ClienAdapterSettings rp1210Client)
            {
                // The address is rebuilt from its string form, so the copy gets its own address
                // object rather than sharing the source's.
                IpAddress = new IPAddress(rp1210Client.IpAddress.ToString());
                UseSsl = rp1210Client.UseSsl;
                DataPhaseBussSpeed = rp1210Client.DataPhaseBussSpeed;
                IgnoreMultipleClients = rp1210Client.IgnoreMultipleClients;
            }
        }

        /// <inheritdoc/>
        public override IAdapterSettings Clone()
        {
            // Clone goes through the copy constructor, so any property added to this class must
            // also be copied there or clones will lose it.
            return new Vocom2Rp1210ClienAdapterSettings(this);
        }

        internal override List<Rp1210ConnectParameter> GetRp1210ConnectParameters(IProtocol protocol)
        {
            List<Rp1210ConnectParameter> commParameters = base.GetRp1210ConnectParameters(protocol);
            // The TCP transport, the device address and the TLS flag are added after the base
            // parameters. UseSsl.ToString() gives "True" or "False".
            commParameters.Add(new Rp1210ConnectParameter("Transport", "TCP"));
            commParameters.Add(new Rp1210ConnectParameter("TCPIPAddress", IpAddress.ToString()));
            commParameters.Add(new Rp1210ConnectParameter("UseSSL", UseSsl.ToString()));

            return commParameters;
        }

        List<Rp1210ConnectParameter> IRp1210Settings.GetRp1210ConnectParameters(IProtocol protocol)
        {
            // This forwards to the internal override, so callers using IRp1210Settings receive the
            // TCP parameters as well as the base ones.
            return GetRp1210ConnectParameters(protocol);
        }
    }
}

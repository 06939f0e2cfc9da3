using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.DoIP;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// A kind of address that depends on the transport of a connection: one value on DoIP, another
    /// on CAN.
    /// </summary>
    public abstract class TransportAddress
    {
        internal abstract ushort DoCan { get; }
        internal abstract ushort DoIP { get; }
    }

    /// <summary>
    /// The tester's own source address.
    /// </summary>
    public sealed class TesterAddress : TransportAddress
    {
        internal override ushort DoCan => TesterAddresses.Can;
        internal override ushort DoIP => TesterAddresses.Doip;
    }

    /// <summary>
    /// The functional target address that all control units listen to.
    /// </summary>
    public sealed class BroadcastAddress : TransportAddress
    {
        internal override ushort DoCan => BroadcastAddresses.Can;
        internal override ushort DoIP => BroadcastAddresses.Doip;
    }

    /// <summary>
    /// Gives the address of kind T for a connection. The defaults are shared by every connection
    /// of the process; a DoIP connection gets the DoIP address, any other the DoCAN address.
    /// </summary>
    public sealed class ConnectionToAddress<T> where T : TransportAddress, new()
    {
        public static ConnectionToAddress<T> Instance { get; } = new ConnectionToAddress<T>();

        private ConnectionToAddress()
        {
            T kind = new T();
            DefaultDoCanAddress = kind.DoCan;
            DefaultDoIPAddress = kind.DoIP;
        }

        public ushort DefaultDoCanAddress { get; set; }

        public ushort DefaultDoIPAddress { get; set; }

        public ushort Get(IConnection connection)
        {
            return connection.Protocol == Iso13400NetworkLayer.Protocol ? DefaultDoIPAddress : DefaultDoCanAddress;
        }
    }
}

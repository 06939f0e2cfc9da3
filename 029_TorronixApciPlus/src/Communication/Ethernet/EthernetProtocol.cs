/*
 * Names the Ethernet protocol. The single shared instance in Protocol is the one returned by the
 * Ethernet settings and connection.
 */
namespace Torronix.ApciPlus.Communication.Ethernet
{
    public class EthernetProtocol : IProtocol
    {
        public static IProtocol Protocol { get; } = new EthernetProtocol();

        #region Implementation of IProtocol

        public string Name
        {
            get { return "Ethernet"; }
        }

        public string Description
        {
            get { return Name; }
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}

using System;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Used to reset an ECU for its sessions, resettable trip
    /// and Service And Repair data.
    /// </summary>
    public class Tea2DataReset
    {
        /// <summary>
        /// Stays null until the Connection setter accepts a value; CheckConnection guards every
        /// reset call against that.
        /// </summary>
        Connection connection;
        ComProps comProps;

        /// <summary>
        /// Standard constructor.
        /// </summary>
        public Tea2DataReset()
        {
        }

        /// <summary>
        /// Constructor where node is passed. 
        /// Can also be passed later if that is more suitable.
        /// </summary>
        /// <param name="node"></param>
        public Tea2DataReset(Tea2Node node)
        {
            Node = node;
        }

        /// <summary>
        /// Connection to be used.
        /// </summary>
        public Connection Connection
        {
            get
            {
                return connection;
            }

            set
            {
                // Only connections the broker can map to an APCI service are accepted; otherwise
                // the old connection and timing stay as they were.
                if (Tea2PlusContext.CommunicationBroker.GetApciCommunication(value) != null)
                {
                    connection = value;
                    // Timing comes from the connection's SAE J1587 settings when present, else the
                    // J1587 default, so other connection types still get a valid comProps.
                    comProps = (connection.Settings.CommunicationSettings is SaeJ1587Settings ? (connection.Settings.CommunicationSettings as SaeJ1587Settings).TimingSettings.comProps : ApciWrapper.Apci.SaeJ1587Timing.Default.comProps);
                }
                else
                    throw new InvalidOperationException(@"The supplied Connection is not a valid APCI connection.");
            }
        }

        /// <summary>
        /// Node to be reset.
        /// </summary>
        public Tea2Node Node { get; internal set; }

        void CheckConnection()
        {
            if (connection == null)
            {
                throw new InvalidOperationException("" +
                    "Connection must not be null.");
            }
        }

        /// <summary>
        /// Despite the name it checks Node, because Node.Mid is the address passed to every reset.
        /// </summary>
        void CheckMid()
        {
            if (Node == null)
            {
                throw new InvalidOperationException("Node must not be null.");
            }
        }

        /// <summary>
        /// Under development, has not yet been verified.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="number"></param>
        [Obsolete(@"Untested ported code, throws NotSupportedException")]
        public void ResetTripData(byte type, byte number)
        {
            CheckConnection();
            CheckMid();
            // The service is looked up again on every call rather than cached, so each reset uses
            // the broker's current mapping for this connection.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).ResetTripData(Node.Mid, comProps, type, number);
        }

        /// <summary>
        /// Note: Tested using a VHT, data was not cleared until power cycle was carried out.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="number"></param>
        public void ResetSASData(byte type, byte number)
        {
            CheckConnection();
            CheckMid();
            // Per the note above, the ECU may keep the data until a power cycle, so a read right
            // after this call can still show old values.
            Tea2PlusContext.CommunicationBroker.GetApciCommunication(connection).ResetSASData(Node.Mid, comProps, type, number);
        }
    }
}

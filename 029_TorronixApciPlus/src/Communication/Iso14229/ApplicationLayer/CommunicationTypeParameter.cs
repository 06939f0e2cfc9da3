using System;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    /// <summary>
    /// Low nibble selects the message type and high nibble the subnet; combine one of each with OR,
    /// for example NormalCommunicationMessage | Subnet2 gives 0x21.
    /// </summary>
    [Flags]
    public enum CommunicationTypeParameter
    {
        /// <summary>
        /// Communication message that is exchanged between ECUs during normal diagnostic application operation
        /// </summary>
        NormalCommunicationMessage = 0b00000001,

        /// <summary>
        /// Communication message that is exchanged between ECUs for network management purposes
        /// </summary>
        NetworkManagementCommunicationMessage = 0b00000010,

        /// <summary>
        /// The same message type (normal communication or network management communication) applies to the entire node, it is present on, and to all subnets, it is connected to
        /// </summary>
        NodeAndAllSubnets = 0b00000000,
        /// <summary>
        /// Subnet numbers 1 to E go in the high nibble.
        /// </summary>
        Subnet1 = 0b00010000,
        Subnet2 = 0b00100000,
        Subnet3 = 0b00110000,
        Subnet4 = 0b01000000,
        Subnet5 = 0b01010000,
        Subnet6 = 0b01100000,
        Subnet7 = 0b01110000,
        Subnet8 = 0b10000000,
        Subnet9 = 0b10010000,
        SubnetA = 0b10100000,
        SubnetB = 0b10110000,
        SubnetC = 0b11000000,
        SubnetD = 0b11010000,
        SubnetE = 0b11100000,

        /// <summary>
        /// Communication message, that is transmitted on the subnet addressed by this address only, by all nodes connected to this subnet.
        /// The communication type message on this node is set based on the received Subnet Number. This message is not forwarded by any gateway node.
        /// </summary>
        OnReceivedSubnetOnly = 0b11110000,
    }
}

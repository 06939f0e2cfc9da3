using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1939
{
    /// <summary>
    /// Represents a J1939 fault identifier.
    /// </summary>
    public class J1939FaultIdentifier : ValueObjectBase<J1939FaultIdentifier, IJ1939FaultIdentifier, IFaultIdentifier>, IJ1939FaultIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="J1939FaultIdentifier"/> class.
        /// </summary>
        /// <param name="fmi">The FMI</param>
        /// <param name="identifier">The identifier.</param>
        public J1939FaultIdentifier(byte fmi, uint identifier)
        {
            Identifier = identifier;
            Fmi = fmi;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="J1939FaultIdentifier" /> class.
        /// </summary>
        /// <param name="pgnData">The PGN data.</param>
        public J1939FaultIdentifier(byte[] pgnData)
        {
            // The top 3 bits of the third byte are bits 16-18 of the 19-bit SPN. For example, bytes
            // {0x34, 0x12, 0x65} give 0x31234, and the FMI is 0x65&31=5.
            Identifier = (uint)(pgnData[0] + (pgnData[1] << 8) + ((pgnData[2] >> 5) << 16));
            // The FMI is the low 5 bits of the third byte, a range of 0-31.
            Fmi = (byte)(pgnData[2] & 31);
        }

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        public ProtocolType Protocol => ProtocolType.J1939;

        /// <summary>
        /// Gets the fault mode identifier (FMI).
        /// </summary>
        public byte Fmi { get; }

        /// <summary>
        /// Gets the 20 bit identifier (PGN).
        /// </summary>
        public uint Identifier { get; }
    }
}

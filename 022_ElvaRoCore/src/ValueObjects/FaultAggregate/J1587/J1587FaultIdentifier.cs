using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587
{
    /// <summary>
    /// Represents a fault identifier object.
    /// </summary>
    public class J1587FaultIdentifier : ValueObjectBase<J1587FaultIdentifier, IJ1587FaultIdentifier, IFaultIdentifier>, IJ1587FaultIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="J1587FaultIdentifier" /> class.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="identifier">The identifier.</param>
        /// <param name="fmi">The fmi.</param>
        public J1587FaultIdentifier(J1587FaultType type, short identifier, byte fmi)
        {
            Type = type;
            // The cast reinterprets the bits. For example, -1 becomes 65535.
            Identifier = (ushort)identifier;
            Fmi = fmi;
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public J1587FaultType Type { get; }

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        public ProtocolType Protocol => ProtocolType.J1587;

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public ushort Identifier { get; }

        /// <summary>
        /// Gets the fault mode identifier (FMI).
        /// </summary>
        public byte Fmi { get; }
    }
}

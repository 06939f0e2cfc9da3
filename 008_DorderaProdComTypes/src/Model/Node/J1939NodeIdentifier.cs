#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using System;
    using Infrastructure;

    /// <summary>
    ///     Object holding the J1939 node identification.
    /// </summary>
    public class J1939NodeIdentifier : ValueObjectBase<J1939NodeIdentifier, IJ1939NodeIdentifier, INodeIdentifier>, IJ1939NodeIdentifier
    {
        /// <summary>
        ///     <inheritdoc cref="IJ1939NodeIdentifier.SourceAddress" />
        /// </summary>
        public int SourceAddress { get; set; }

        /// <summary>
        ///     It is not possible to convert the string to a <see cref="J1939NodeIdentifier" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="sourceAddressString">Value to be converted.</param>
        /// <returns>The converted source address.</returns>
        public static implicit operator J1939NodeIdentifier(string? sourceAddressString)
        {
            // Null, blank or non-integer text throws instead of returning null, unlike the chassis
            // conversion.
            if (!int.TryParse(sourceAddressString, out var value))
            {
                throw new InvalidCastException($"Value is not a valid source address, expected a number. Invalid Value: '{sourceAddressString}'.");
            }

            // Delegates to the int conversion so the protocol and address are set in one place.
            return value;
        }

        /// <summary>
        ///     It is not possible to convert the integer to an <see cref="J1939NodeIdentifier" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="sourceAddress">Value to be converted.</param>
        /// <returns>The converted source address.</returns>
        public static implicit operator J1939NodeIdentifier(int sourceAddress)
        {
            // The protocol property is fixed to J1939 by its initializer; only the address varies.
            return new J1939NodeIdentifier { SourceAddress = sourceAddress };
        }

        /// <summary>
        ///     <inheritdoc cref="INodeIdentifier.CommunicationProtocol" />
        /// </summary>
        public CommunicationProtocol CommunicationProtocol { get; } = CommunicationProtocol.J1939;
    }
}

#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using System;
    using Infrastructure;

    /// <summary>
    ///     Object holding the J1587 node identification.
    /// </summary>
    public class J1587NodeIdentifier : ValueObjectBase<J1587NodeIdentifier, IJ1587NodeIdentifier, INodeIdentifier>, IJ1587NodeIdentifier
    {
        /// <summary>
        ///     <inheritdoc cref="IJ1587NodeIdentifier.Mid" />
        /// </summary>
        public int Mid { get; set; }

        /// <summary>
        ///     It is not possible to convert the string to a <see cref="J1587NodeIdentifier" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="mid">Value to be converted.</param>
        /// <returns>The converted Mid.</returns>
        public static implicit operator J1587NodeIdentifier(string? mid)
        {
            // int.TryParse fails on null, empty or out-of-range text and on non-numeric text, so
            // all of these throw here.
            if (!int.TryParse(mid, out var value))
            {
                throw new InvalidCastException($"Not possible to convert value '{mid}' to type 'J1587NodeIdentifier'");
            }

            // Routes through the int conversion below, so both entry points build the identifier
            // the same way.
            return value;
        }

        /// <summary>
        ///     It is not possible to convert the integer to a <see cref="J1587NodeIdentifier" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="mid">Value to be converted.</param>
        /// <returns>The converted Mid.</returns>
        public static implicit operator J1587NodeIdentifier(int mid)
        {
            // The value is stored unchecked; negative or large values are kept as given.
            return new J1587NodeIdentifier { Mid = mid };
        }

        /// <summary>
        ///     <inheritdoc cref="INodeIdentifier.CommunicationProtocol" />
        /// </summary>
        public CommunicationProtocol CommunicationProtocol { get; } = CommunicationProtocol.J1587;
    }
}

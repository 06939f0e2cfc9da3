namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="ByteValue"/> class defines a value of type byte.
    /// </summary>
    public class ByteValue : ScalarValueBase<byte>, IByteValue, IEquatable<ByteValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.Byte;

        /// <inheritdoc />
        public bool Equals(IByteValue other) => base.Equals(other);

        /// <summary>
        /// The typed overload lets the IEquatable contract use the base value comparison.
        /// </summary>
        public bool Equals(ByteValue other) => base.Equals(other);
    }
}

namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="SByteValue"/> class defines a signed byte value.
    /// </summary>
    public class SByteValue : ScalarValueBase<sbyte>, ISByteValue, IEquatable<SByteValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.SByte;

        /// <inheritdoc />
        public bool Equals(ISByteValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of SByteValue by using base value equality.
        /// </summary>
        public bool Equals(SByteValue other) => base.Equals(other);
    }
}

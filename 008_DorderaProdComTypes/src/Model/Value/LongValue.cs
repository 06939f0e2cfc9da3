namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="LongValue"/> class defines a long value.
    /// </summary>
    public class LongValue : ScalarValueBase<long>, ILongValue, IEquatable<LongValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.Long;

        /// <inheritdoc />
        public bool Equals(ILongValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of LongValue by using base value equality.
        /// </summary>
        public bool Equals(LongValue other) => base.Equals(other);
    }
}

namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="ULongValue"/> class defines an unsigned long value.
    /// </summary>
    public class ULongValue : ScalarValueBase<ulong>, IULongValue, IEquatable<ULongValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.ULong;

        /// <inheritdoc />
        public bool Equals(IULongValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of ULongValue by using base value equality.
        /// </summary>
        public bool Equals(ULongValue other) => base.Equals(other);
    }
}

namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="IntegerValue"/> class defines an integer value.
    /// </summary>
    public class IntegerValue : ScalarValueBase<int>, IIntegerValue, IEquatable<IntegerValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.Integer;

        /// <inheritdoc />
        public bool Equals(IIntegerValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of IntegerValue by using base value equality.
        /// </summary>
        public bool Equals(IntegerValue other) => base.Equals(other);
    }
}

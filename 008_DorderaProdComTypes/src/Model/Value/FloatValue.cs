namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="FloatValue"/> class defines a floating-point value.
    /// </summary>
    public class FloatValue : ScalarValueBase<float>, IFloatValue, IEquatable<FloatValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.Float;

        /// <inheritdoc />
        public bool Equals(IFloatValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of FloatValue by using base value equality.
        /// </summary>
        public bool Equals(FloatValue other) => base.Equals(other);
    }
}

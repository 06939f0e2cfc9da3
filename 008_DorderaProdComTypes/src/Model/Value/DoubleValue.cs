namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="DoubleValue"/> class defines a floating-point value.
    /// </summary>
    public class DoubleValue : ScalarValueBase<double>, IDoubleValue, IEquatable<DoubleValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.Double;

        /// <summary>
        /// This delegates to the base value equality, so Value, Unit and Type are compared.
        /// </summary>
        public bool Equals(IDoubleValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of DoubleValue by using base value equality.
        /// </summary>
        public bool Equals(DoubleValue other) => base.Equals(other);
    }
}

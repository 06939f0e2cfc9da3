namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="ShortValue"/> class defines a short value.
    /// </summary>
    public class ShortValue : ScalarValueBase<short>, IShortValue, IEquatable<ShortValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.Short;

        /// <inheritdoc />
        public bool Equals(IShortValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of ShortValue by using base value equality.
        /// </summary>
        public bool Equals(ShortValue other) => base.Equals(other);
    }
}

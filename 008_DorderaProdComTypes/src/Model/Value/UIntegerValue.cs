namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="UIntegerValue"/> class defines an unsigned integer value.
    /// </summary>
    public class UIntegerValue : ScalarValueBase<uint>, IUIntegerValue, IEquatable<UIntegerValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.UInteger;

        /// <summary>
        /// This delegates to the base value equality, so Value, Unit and Type are compared.
        /// </summary>
        public bool Equals(IUIntegerValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of UIntegerValue by using base value
        /// equality.
        /// </summary>
        public bool Equals(UIntegerValue other) => base.Equals(other);
    }
}

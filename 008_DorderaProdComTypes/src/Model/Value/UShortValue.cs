namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    /// <summary>
    /// The <see cref="UShortValue"/> class defines an unsigned short value.
    /// </summary>
    public class UShortValue : ScalarValueBase<ushort>, IUShortValue, IEquatable<UShortValue>
    {
        /// <inheritdoc />
        public override ValueType Type => ValueType.UShort;

        /// <inheritdoc />
        public bool Equals(IUShortValue other) => base.Equals(other);

        /// <summary>
        /// The concrete overload satisfies IEquatable of UShortValue by using base value equality.
        /// </summary>
        public bool Equals(UShortValue other) => base.Equals(other);
    }
}

namespace Dordera.ProdCom.Types.Model.Value
{
    using System;

    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    /// The <see cref="ScalarValueBase{TValue}"/> class defines a scalar value of type <typeparamref name="TValue"/>
    /// </summary>
    public abstract class ScalarValueBase<TValue> : ValueObjectBase<ScalarValueBase<TValue>, IScalarValue<TValue>, IValue>, IScalarValue<TValue>
        where TValue : struct, IComparable, IComparable<TValue>, IEquatable<TValue>, IFormattable
    {
        /// <inheritdoc />
        public TValue Value { get; set; }

        /// <inheritdoc />
        public string? Unit { get; set; }

        /// <inheritdoc />
        public abstract ValueType Type { get; }
    }
}

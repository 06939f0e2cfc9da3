/*
 * Contract for a struct-typed scalar value paired with a unit string; the constraints allow
 * comparison and formatting.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IScalarValue<TValue> : IValue, IEquatable<IScalarValue<TValue>>
    where TValue : struct, IComparable, IComparable<TValue>, IEquatable<TValue>, IFormattable
{
    public TValue Value { get; }

    public string Unit { get; }
}

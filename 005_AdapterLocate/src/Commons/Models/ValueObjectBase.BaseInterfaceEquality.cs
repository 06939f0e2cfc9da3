/*
 * Third level of the value-object hierarchy: adds IEquatable for a broader interface T3 that the
 * concrete type T1 implements through T2. Equals(T3) resolves to the object overload, so it needs
 * the same runtime type and equal public properties.
 */
using System;

namespace AdapterLocate.Commons.Models;

public abstract class ValueObjectBase<T1, T2, T3> : ValueObjectBase<T1, T2>, IEquatable<T3>
    where T1 : ValueObjectBase<T1>, T2
    where T2 : T3
{
    public bool Equals(T3? other)
        => base.Equals(other);

    public static bool operator ==(ValueObjectBase<T1, T2, T3> left, ValueObjectBase<T1, T2, T3> right)
    {
        if (object.ReferenceEquals(left, null) && object.ReferenceEquals(right, null))
        {
            return true;
        }

        if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
        {
            return false;
        }

        return left.Equals(right);
    }

    public static bool operator !=(ValueObjectBase<T1, T2, T3> left, ValueObjectBase<T1, T2, T3> right)
        => !(left == right);
}

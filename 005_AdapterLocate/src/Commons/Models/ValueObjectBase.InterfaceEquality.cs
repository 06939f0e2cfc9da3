/*
 * Second level of the value-object hierarchy: adds IEquatable for an interface T2 that the
 * concrete type T1 implements. Equals(T2) resolves to the object overload, so a T2 is equal only
 * with the same runtime type and equal public properties.
 */
using System;

namespace AdapterLocate.Commons.Models;

public abstract class ValueObjectBase<T1, T2> : ValueObjectBase<T1>, IEquatable<T2>
    where T1 : ValueObjectBase<T1>, T2
{
    public bool Equals(T2? other)
        => base.Equals(other);

    public static bool operator ==(ValueObjectBase<T1, T2> left, ValueObjectBase<T1, T2> right)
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

    public static bool operator !=(ValueObjectBase<T1, T2> left, ValueObjectBase<T1, T2> right)
        => !(left == right);
}

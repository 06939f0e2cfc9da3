/*
 * Gives derived types equality by value: two instances are equal when they have the same runtime
 * type and every public instance property compares equal. The constructor fetches the type's
 * property list once from the shared cache in ValueObjectBase, and Equals, GetHashCode and
 * ToString all walk that list with reflection. Strings and scalars use their own Equals, other
 * sequences are compared element by element in order, and the hash mixes the same values. The ==
 * and != operators add null handling on top of Equals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace AdapterLocate.Commons.Models;

public abstract class ValueObjectBase<T> : ValueObjectBase, IEquatable<T>, IEquatable<ValueObjectBase<T>>
    where T : ValueObjectBase<T>
{
    /// <summary>
    /// Public instance properties of the runtime type, shared by all instances of that type through
    /// the static cache.
    /// </summary>
    private readonly IReadOnlyList<PropertyInfo> properties;

    protected ValueObjectBase()
    {
        this.properties = GetPropertyCache(this.GetType());
    }

    /// <summary>
    /// An argument that is not a T becomes null through the as cast and so compares unequal.
    /// </summary>
    public bool Equals(ValueObjectBase<T> other)
        => this.Equals(other as T);

    public override bool Equals(object? obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (object.ReferenceEquals(this, obj))
        {
            return true;
        }

        // Keeps different derived types apart even when their properties match; the typed
        // Equals(T) overload below does not repeat this check.
        if (obj.GetType() != this.GetType())
        {
            return false;
        }

        return this.Equals((T)obj);
    }

    public bool Equals(T? other)
    {
        if (other is null)
        {
            return false;
        }

        if (object.ReferenceEquals(this, other))
        {
            return true;
        }

        // Null on both sides counts as equal for that property; null on one side alone ends the
        // comparison with false.
        foreach (var property in this.properties)
        {
            var leftValue = property.GetValue(this, null);
            var rightValue = property.GetValue(other, null);

            if (leftValue is null && rightValue is null)
            {
                continue;
            }

            if(leftValue is null || rightValue is null)
            {
                return false;
            }

            // Strings are tested before IEnumerable because string implements IEnumerable<char>;
            // this keeps them on plain string equality instead of the element-by-element path.
            if (typeof(string).IsAssignableFrom(property.PropertyType))
            {
                if (!leftValue.Equals(rightValue))
                {
                    return false;
                }
            }
            else if (typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
            {
                // Order matters here: sequences [1, 2] and [2, 1] are unequal. Elements are
                // compared with their own Equals.
                if (!IsEnumerableEqual((IEnumerable)leftValue, (IEnumerable)rightValue))
                {
                    return false;
                }
            }
            else
            {
                if (!leftValue.Equals(rightValue))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public override int GetHashCode()
    {
        // Starts at 36 and XORs in the hash of each non-null property, so a null property leaves
        // the value unchanged.
        var hash = 36;

        foreach (var property in this.properties)
        {
            var value = property.GetValue(this, null);

            if (value != null)
            {
                // Same string-before-IEnumerable rule as in Equals, so a sequence property hashes
                // from its elements, in line with the element-wise comparison there.
                if (!typeof(string).IsAssignableFrom(property.PropertyType)
                    && typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
                {
                    hash ^= GetEnumerableHashCode((IEnumerable)value);
                }
                else
                {
                    hash ^= value.GetHashCode();
                }
            }
        }

        return hash;
    }

    public static bool operator ==(ValueObjectBase<T> left, ValueObjectBase<T> right)
    {
        if (object.ReferenceEquals(left, null) && object.ReferenceEquals(right, null))
        {
            return true;
        }

        if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
        {
            return false;
        }

        // left.Equals(right) resolves to the Equals(ValueObjectBase<T>) overload, which casts
        // right to T.
        return left.Equals(right);
    }

    public static bool operator !=(ValueObjectBase<T> left, ValueObjectBase<T> right)
        => !(left == right);

    /// <summary>
    /// Writes each non-null property as "Name": [value] with no separator between entries; for A=1,
    /// B=null, C="x" the result is "A": [1]"C": [x].
    /// </summary>
    public override string ToString()
    {
        var sb = new StringBuilder();

        foreach (var property in this.properties)
        {
            var value = property.GetValue(this, null);
            if (value != null)
            {
                sb.Append($"\"{property.Name}\": [{value}]");
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Order-sensitive hash: start at 17, then for each element multiply by 31 and add its hash,
    /// with null counting as 0 and overflow wrapping. For elements hashing to 1 and 2: 17*31+1 =
    /// 528, then 528*31+2 = 16370.
    /// </summary>
    private static int GetEnumerableHashCode(IEnumerable values)
    {
        var itemsHash = 17;

        foreach (var item in values)
        {
            itemsHash = unchecked((itemsHash * 31) + (item?.GetHashCode() ?? 0));
        }

        return itemsHash;
    }

    /// <summary>
    /// Cast&lt;object&gt; lets non-generic sequences use SequenceEqual, which requires equal length
    /// and pairwise Equals in order.
    /// </summary>
    private static bool IsEnumerableEqual(IEnumerable leftValue, IEnumerable rightValue)
    {
        var left = leftValue.Cast<object>();
        var right = rightValue.Cast<object>();

        return left.SequenceEqual(right);
    }
}

/*
 * Gives derived classes value equality, hashing and text output, all driven by reflection over a
 * property list that the constructor takes from ValueObjectBase.PropertyCache for the runtime
 * type. Equals(object) requires the exact same runtime type, then hands over to Equals(T), which
 * compares property by property: strings by content, dictionaries key by key, other collections in
 * order and everything else with Equals. GetHashCode XORs per-property hashes. The == operators
 * forward to Equals after null checks, and != negates ==. The larger-arity classes add IEquatable
 * for further types, each routed to the same comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Dordera.ProdCom.Types.Infrastructure
{
    /// <summary>
    /// Compare members declared in this class and return inequality when member values are not the same
    /// </summary>
    /// <typeparam name="T">The type of the derived class</typeparam>
    public abstract class ValueObjectBase<T> : ValueObjectBase, IEquatable<T>, IEquatable<ValueObjectBase<T>> where T : ValueObjectBase<T>
    {
        /// <summary>
        /// Reflected properties for this instance's runtime type; Equals, GetHashCode and ToString
        /// walk only this list.
        /// </summary>
        private readonly IReadOnlyList<PropertyInfo> properties;

        protected ValueObjectBase()
        {
            // Keyed by GetType(), the runtime type, so a class deriving from a derived value
            // object looks up its own entry rather than T's.
            properties = ValueObjectBase.PropertyCache[GetType()];
        }

        public bool Equals(ValueObjectBase<T> other)
        {
            // The as-cast gives null for anything that is not a T, and Equals(T) returns false for
            // null.
            return Equals(other as T);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Types match?
            if (obj.GetType() != GetType())
            {
                return false;
            }

            // Because of the exact type check, an instance never equals one of a subclass or
            // parent type through this overload, even when the properties are equal.
            return Equals((T)obj);
        }

        public bool Equals(T other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Each PropertyInfo from this instance's list is read on both objects. The first
            // property that differs returns false, and getting through the loop means every
            // property matched.
            foreach (var prop in properties)
            {
                object thisValue = prop.GetValue(this, null);
                object otherValue = prop.GetValue(other, null);

                if (thisValue == null && otherValue == null)
                {
                    continue;
                }

                if (thisValue == null || otherValue == null)
                {
                    return false;
                }

                // For object operands, != compares references, so boxed value types and equal but
                // distinct instances fall into the checks below. For example, two boxed ints of 5
                // are different objects and reach the final Equals call.
                if (thisValue != otherValue)
                {
                    // if both are empty, continue
                    if ((thisValue is string thisString && thisString == "") &&
                        (otherValue is string otherString && otherString == ""))
                    {
                        continue;
                    }

                    // Chosen by the declared property type; string.Equals compares content, so two
                    // separate strings "ab" count as equal.
                    if (typeof(string).IsAssignableFrom(prop.PropertyType))
                    {
                        if (thisValue.Equals(otherValue))
                        {
                            continue;
                        }

                        return false;
                    }

                    // Try if both by chance are dictionaries, if so compare dictionary items. IDictionary.Equals fails just because of different instances.
                    if (thisValue is IDictionary dictionaryThisValue && otherValue is IDictionary dictionaryOtherValue)
                    {
                        // Differing counts fail at once, before any key is looked up.
                        if (dictionaryThisValue.Count != dictionaryOtherValue.Count)
                        {
                            return false;
                        }

                        // Keys of both dictionaries are walked, so a key present on only one side
                        // fails; when the counts match, each shared key is simply checked twice.
                        foreach (var key in dictionaryThisValue.Keys.Cast<object>().Concat(dictionaryOtherValue.Keys.Cast<object>()))
                        {
                            if (!dictionaryThisValue.Contains(key) || !dictionaryOtherValue.Contains(key))
                            {
                                return false;
                            }

                            var thisDictionaryValue = dictionaryThisValue[key];
                            var otherDictionaryValue = dictionaryOtherValue[key];

                            // Check if both are enumerable
                            if (thisDictionaryValue is IEnumerable enumerableThisDictionaryValue && otherDictionaryValue is IEnumerable enumerableOtherDictionaryValue)
                            {
                                // Collection values compare element by element in order, so lists
                                // [1, 2] and [2, 1] differ. String values are enumerable too and
                                // compare char by char, with the same outcome as string equality.
                                if (!IsEnumerableEqual(enumerableThisDictionaryValue, enumerableOtherDictionaryValue))
                                {
                                    return false;
                                }

                                continue;
                            }

                            // object.Equals also covers a null value on either side or both.
                            if (!object.Equals(thisDictionaryValue, otherDictionaryValue))
                            {
                                return false;
                            }
                        }

                        continue;
                    }

                    // Only enumerable value types
                    if ((typeof(IEnumerable).IsAssignableFrom(prop.PropertyType)))
                    {
                        // Chosen by the declared property type, not the runtime value. Elements
                        // compare in order with their own Equals, so nested collections without an
                        // Equals override compare by reference.
                        if (IsEnumerableEqual((IEnumerable)thisValue, (IEnumerable)otherValue))
                        {
                            continue;
                        }

                        return false;
                    }

                    // If values don't match objects are not equal for all types
                    if (thisValue.Equals(otherValue) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Get hash code for all properties in the object and XOR the hash codes to get a hashcode for the object
            int hashCode = 36;
            foreach (PropertyInfo prop in properties)
            {
                object value = prop.GetValue(this, null);
                // A dictionary adds only its count, so equal dictionaries, which Equals requires
                // to have equal counts, always hash alike.
                if (value is IDictionary dictionaryValue)
                {
                    hashCode ^= dictionaryValue.Count;
                }
                else if (value is IEnumerable enumerableValue && !(value is string))
                {
                    foreach (var item in enumerableValue)
                    {
                        hashCode ^= item?.GetHashCode() ?? 0;
                    }
                }
                else if (value != null)
                {
                    hashCode ^= value.GetHashCode();
                }
            }

            return hashCode;
        }

        public static bool operator ==(ValueObjectBase<T> left, ValueObjectBase<T> right)
        {
            // ReferenceEquals is used so that the null checks do not call this operator again.
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            // Resolves to Equals(ValueObjectBase<T>), which casts right to T before the property
            // comparison.
            return left.Equals(right);
        }

        public static bool operator !=(ValueObjectBase<T> left, ValueObjectBase<T> right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            var output = new StringBuilder();

            foreach (PropertyInfo prop in properties)
            {
                object value = prop.GetValue(this, null);

                // Null properties are skipped and entries are joined with no separator; for
                // example, Id 5 and Name x give "Id": [5]"Name": [x].
                if (value != null)
                {
                    output.Append($"\"{prop.Name}\": [{value}]");
                }
            }

            return output.ToString();
        }

        /// <summary>
        /// Verifies if the value of two enumerable are equal
        /// </summary>
        /// <param name="leftValue">Left value</param>
        /// <param name="rightValue">Right value</param>
        /// <returns>True if equals</returns>
        private static bool IsEnumerableEqual(IEnumerable leftValue, IEnumerable rightValue)
        {
            var leftObjectCollection = leftValue.Cast<object>();
            var rightObjectCollection = rightValue.Cast<object>();
            // Elements are boxed to object and compared pairwise with their Equals; sequences of
            // different lengths are unequal.
            return leftObjectCollection.SequenceEqual(rightObjectCollection);
        }
    }

    public abstract class ValueObjectBase<T1, T2> : ValueObjectBase<T1>, IEquatable<T2> where T1 : ValueObjectBase<T1>
    {
        public bool Equals(T2 other)
        {
            // other has the unconstrained type T2, so the only base overload it fits is
            // Equals(object), which returns true only for an object of exactly this runtime type.
            return base.Equals(other);
        }

        /// <summary>
        /// Re-declared so that == between two such values resolves here; left.Equals(right) picks
        /// Equals(ValueObjectBase&lt;T1&gt;), as in the base operator.
        /// </summary>
        public static bool operator ==(ValueObjectBase<T1, T2> left, ValueObjectBase<T1, T2> right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            return left.Equals(right);
        }

        public static bool operator !=(ValueObjectBase<T1, T2> left, ValueObjectBase<T1, T2> right)
        {
            return !(left == right);
        }
    }

    public abstract class ValueObjectBase<T1, T2, T3> : ValueObjectBase<T1, T2>, IEquatable<T3> where T1 : ValueObjectBase<T1>
    {
        public bool Equals(T3 other)
        {
            // As in the two-type class, T3 converts only to object, so this also goes through
            // Equals(object) and its exact type check.
            return base.Equals(other);
        }

        public static bool operator ==(ValueObjectBase<T1, T2, T3> left, ValueObjectBase<T1, T2, T3> right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            return left.Equals(right);
        }

        public static bool operator !=(ValueObjectBase<T1, T2, T3> left, ValueObjectBase<T1, T2, T3> right)
        {
            return !(left == right);
        }
    }

    public abstract class ValueObjectBase<T1, T2, T3, T4> : ValueObjectBase<T1, T2, T3>, IEquatable<T4> where T1 : ValueObjectBase<T1>
    {
        public bool Equals(T4 other)
        {
            // Same routing as Equals(T3): through Equals(object), so the runtime types must match.
            return base.Equals(other);
        }

        public static bool operator ==(ValueObjectBase<T1, T2, T3, T4> left, ValueObjectBase<T1, T2, T3, T4> right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            return left.Equals(right);
        }

        public static bool operator !=(ValueObjectBase<T1, T2, T3, T4> left, ValueObjectBase<T1, T2, T3, T4> right)
        {
            return !(left == right);
        }
    }

    public abstract class ValueObjectBase<T1, T2, T3, T4, T5> : ValueObjectBase<T1, T2, T3, T4>, IEquatable<T5> where T1 : ValueObjectBase<T1>
    {
        public bool Equals(T5 other)
        {
            // T5 likewise resolves to Equals(object) and its exact type check.
            return base.Equals(other);
        }

        public static bool operator ==(ValueObjectBase<T1, T2, T3, T4, T5> left, ValueObjectBase<T1, T2, T3, T4, T5> right)
        {
            if (ReferenceEquals(left, null) && ReferenceEquals(right, null))
            {
                return true;
            }

            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }

            return left.Equals(right);
        }

        public static bool operator !=(ValueObjectBase<T1, T2, T3, T4, T5> left, ValueObjectBase<T1, T2, T3, T4, T5> right)
        {
            return !(left == right);
        }
    }
}

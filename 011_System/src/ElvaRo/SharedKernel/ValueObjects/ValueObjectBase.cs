/*
 * Gives value objects equality by value. The non-generic base caches each type's public instance
 * properties, and ValueObjectBase<T> compares, hashes and prints instances by reading those
 * properties through reflection. Equals(Object) checks the type first, then compares property by
 * property, and lets a subclass accept a failed comparison through IsAcceptableContextEquality.
 * The variants with more type parameters add IEquatable for wider types up the inheritance chain
 * and repeat the equality operators at each level.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;

namespace ElvaRo.SharedKernel.ValueObjects;

public abstract class ValueObjectBase
{
   /// <summary>
   /// Keyed by runtime type and shared by every value object, so each type is reflected on once.
   /// </summary>
   private static readonly ConcurrentDictionary<Type, IReadOnlyList<PropertyInfo>> propertyCache = new();

   /// <summary>
   /// Two threads may both build a list for a new type. TryAdd keeps whichever is stored first, and
   /// the other caller returns its own copy holding the same properties.
   /// </summary>
   protected static IReadOnlyList<PropertyInfo> GetPropertyCache(Type type)
   {
      if (propertyCache.ContainsKey(type))
      {
         return propertyCache[type];
      }

      // Includes inherited public properties; comparison, hashing and printing follow this order.
      List<PropertyInfo> properties = [.. type.GetProperties(BindingFlags.Instance | BindingFlags.Public)];
      _ = propertyCache.TryAdd(type, properties);

      return properties;
   }
}

public abstract class ValueObjectBase<T>
    : ValueObjectBase, IEquatable<T>, IEquatable<ValueObjectBase<T>>
    where T : ValueObjectBase<T>
{
   private readonly IReadOnlyList<PropertyInfo> properties;

   protected ValueObjectBase()
   {
      // Uses the runtime type, so all public properties of the concrete subclass take part, not
      // only those declared on T.
      this.properties = GetPropertyCache(this.GetType());
   }

   public Boolean Equals(ValueObjectBase<T> other)
   {
      // A ValueObjectBase<T> that is not a T becomes null here and so compares unequal.
      return Equals(other as T);
   }

   /// <summary>
   /// Only this overload consults IsAcceptableContextEquality. The == operators and Equals(T)
   /// return the plain property comparison.
   /// </summary>
   public override Boolean Equals(Object obj)
   {
      if (obj is null)
      {
         return false;
      }

      // Check if the reference types are the same
      if (Object.ReferenceEquals(this, obj))
      {
         return true;
      }

      // Check if the instances are of the same type
      if (obj.GetType() != this.GetType())
      {
         return false;
      }

      T valueObject = (T)obj;
      Boolean result = Equals(valueObject);
      if (result is false)
      {
         // previousEquality is always false at this point, so an override alone decides whether
         // the instances still count as equal.
         result = this.IsAcceptableContextEquality(valueObject, result);
      }

      return result;
   }

   /// <summary>
   /// Compares every cached property. Both null counts as equal and one null as unequal. Strings
   /// compare by value, other enumerables element by element, and anything else by its own Equals.
   /// </summary>
   public Boolean Equals(T other)
   {
      if (other is null)
      {
         return false;
      }

      // Check if the reference types are the same
      if (ReferenceEquals(this, other))
      {
         return true;
      }

      // Check if the instances are of the same type
      if (other.GetType() != this.GetType())
      {
         return false;
      }

      // Any exception from a getter or from an element comparison makes the instances unequal
      // instead of propagating.
      try
      {
         foreach (PropertyInfo property in this.properties)
         {
            Object selfValue = property.GetValue(this, null);
            Object otherValue = property.GetValue(other, null);

            if (selfValue is not null || otherValue is not null)
            {
               if (selfValue is null || otherValue is null)
               {
                  return false;
               }

               // The same reference on both sides is equal without further checks.
               if (!ReferenceEquals(selfValue, otherValue))
               {
                  if (typeof(String).IsAssignableFrom(property.PropertyType))
                  {
                     if (selfValue.Equals(otherValue))
                     {
                        continue;
                     }

                     return false;
                  }

                  // Element order matters: [1, 2] against [2, 1] is unequal. A string property
                  // never reaches this check because the branch above handles it.
                  if (typeof(System.Collections.IEnumerable).IsAssignableFrom(property.PropertyType))
                  {
                     if (ValueObjectBase<T>.IsEnumerableEqual(selfValue as System.Collections.IEnumerable, otherValue as System.Collections.IEnumerable))
                     {
                        continue;
                     }

                     return false;
                  }

                  if (!selfValue.Equals(otherValue))
                  {
                     return false;
                  }
               }
            }
         }
      }
      catch
      {
         return false;
      }

      return true;
   }

   /// <summary>
   /// Starts at 36 and XORs in each non-null property's hash, so a null property leaves the value
   /// unchanged. Non-string enumerables are hashed by their elements, so sequences that
   /// IsEnumerableEqual treats as equal also hash alike.
   /// </summary>
   public override Int32 GetHashCode()
   {
      Int32 hashCode = 36;
      foreach (PropertyInfo property in this.properties)
      {
         Object value = property.GetValue(this, null);

         if (value is not null)
         {
            hashCode ^= value is System.Collections.IEnumerable enumerable && value is not String
               ? ValueObjectBase<T>.GetEnumerableHashCode(enumerable)
               : value.GetHashCode();
         }
      }
      return hashCode;
   }

   /// <summary>
   /// Both null gives true and one null gives false. Otherwise Equals(ValueObjectBase&lt;T&gt;)
   /// decides, which does not consult IsAcceptableContextEquality.
   /// </summary>
   public static Boolean operator ==(ValueObjectBase<T> left, ValueObjectBase<T> right)
   {
      if (left is null && right is null)
      {
         return true;
      }

      if (left is null || right is null)
      {
         return false;
      }

      return left.Equals(right);
   }

   public static Boolean operator !=(ValueObjectBase<T> left, ValueObjectBase<T> right)
   {
      return !(left == right);
   }

   /// <summary>
   /// Writes non-null properties with no separator and leaves out null ones. For example, Name = A
   /// and Age = 3 give "Name": [A]"Age": [3].
   /// </summary>
   public override String ToString()
   {
      StringBuilder response = new();
      foreach (PropertyInfo property in this.properties)
      {
         Object value = property.GetValue(this, null);
         if (value is not null)
         {
            _ = response.Append($"\"{property.Name}\": [{value}]");
         }
      }

      return response.ToString();
   }

   /// <summary>
   /// Feeds every element, nulls included, into one HashCode in enumeration order.
   /// </summary>
   private static Int32 GetEnumerableHashCode(System.Collections.IEnumerable values)
   {
      HashCode hash = new();
      foreach (Object item in values)
      {
         hash.Add(item);
      }

      return hash.ToHashCode();
   }

   /// <summary>
   /// Boxes both sides to Object and compares them pairwise with each element's Equals, so lengths
   /// and order must both match.
   /// </summary>
   private static Boolean IsEnumerableEqual(System.Collections.IEnumerable leftValue, System.Collections.IEnumerable rightValue)
   {
      IEnumerable<Object> leftEnum = leftValue.Cast<Object>();
      IEnumerable<Object> rightEnum = rightValue.Cast<Object>();

      return leftEnum.SequenceEqual(rightEnum);
   }

   /// <summary>
   /// Hook that Equals(Object) calls only after the property comparison has failed; the default
   /// keeps that false result.
   /// </summary>
   protected virtual Boolean IsAcceptableContextEquality(T other, Boolean previousEquality)
   {
      return previousEquality;
   }
}

/// <summary>
/// Adds IEquatable&lt;T2&gt; for a type that T1 derives from. The explicit Equals goes through
/// Equals(Object), so it needs the same runtime type and also consults IsAcceptableContextEquality.
/// </summary>
public abstract class ValueObjectBase<T1, T2>
    : ValueObjectBase<T1>, IEquatable<T2>
    where T1 : ValueObjectBase<T1>, T2
{
   Boolean IEquatable<T2>.Equals(T2 other)
   {
      return base.Equals(other);
   }

   /// <summary>
   /// Repeats the null handling of the base operators for this level's static type, delegating to
   /// Equals(ValueObjectBase&lt;T1&gt;).
   /// </summary>
   public static Boolean operator ==(ValueObjectBase<T1, T2> left, ValueObjectBase<T1, T2> right)
   {
      if (left is null && right is null)
      {
         return true;
      }

      if (left is null || right is null)
      {
         return false;
      }

      return left.Equals(right);
   }

   public static Boolean operator !=(ValueObjectBase<T1, T2> left, ValueObjectBase<T1, T2> right)
   {
      return !(left == right);
   }
}

/// <summary>
/// Adds IEquatable&lt;T3&gt; one step further up the chain T1 : T2 : T3, again through
/// Equals(Object).
/// </summary>
public abstract class ValueObjectBase<T1, T2, T3>
    : ValueObjectBase<T1, T2>, IEquatable<T3>
    where T1 : ValueObjectBase<T1>, T2
    where T2 : T3
{
   public Boolean Equals(T3 other)
   {
      return base.Equals(other);
   }

   public static Boolean operator ==(ValueObjectBase<T1, T2, T3> left, ValueObjectBase<T1, T2, T3> right)
   {
      if (left is null && right is null)
      {
         return true;
      }

      if (left is null || right is null)
      {
         return false;
      }

      return left.Equals(right);
   }

   public static Boolean operator !=(ValueObjectBase<T1, T2, T3> left, ValueObjectBase<T1, T2, T3> right)
   {
      return !(left == right);
   }
}

/// <summary>
/// Extends the same pattern to T4, keeping the chain T1 : T2 : T3 : T4.
/// </summary>
public abstract class ValueObjectBase<T1, T2, T3, T4>
    : ValueObjectBase<T1, T2, T3>, IEquatable<T4>
    where T1 : ValueObjectBase<T1>, T2
    where T2 : T3
    where T3 : T4
{
   public Boolean Equals(T4 other)
   {
      return base.Equals(other);
   }

   public static Boolean operator ==(ValueObjectBase<T1, T2, T3, T4> left, ValueObjectBase<T1, T2, T3, T4> right)
   {
      if (left is null && right is null)
      {
         return true;
      }

      if (left is null || right is null)
      {
         return false;
      }

      return left.Equals(right);
   }

   public static Boolean operator !=(ValueObjectBase<T1, T2, T3, T4> left, ValueObjectBase<T1, T2, T3, T4> right)
   {
      return !(left == right);
   }
}

/// <summary>
/// Extends the same pattern to T5.
/// </summary>
public abstract class ValueObjectBase<T1, T2, T3, T4, T5>
    : ValueObjectBase<T1, T2, T3, T4>, IEquatable<T5>
    where T1 : ValueObjectBase<T1>, T2
    where T2 : T3
    where T3 : T4
    where T4 : T5
{
   public Boolean Equals(T5 other)
   {
      return base.Equals(other);
   }

   public static Boolean operator ==(ValueObjectBase<T1, T2, T3, T4, T5> left, ValueObjectBase<T1, T2, T3, T4, T5> right)
   {
      if (left is null && right is null)
      {
         return true;
      }

      if (left is null || right is null)
      {
         return false;
      }

      return left.Equals(right);
   }

   public static Boolean operator !=(ValueObjectBase<T1, T2, T3, T4, T5> left, ValueObjectBase<T1, T2, T3, T4, T5> right)
   {
      return !(left == right);
   }
}

/// <summary>
/// Extends the same pattern to T6, the widest type in the chain.
/// </summary>
public abstract class ValueObjectBase<T1, T2, T3, T4, T5, T6>
    : ValueObjectBase<T1, T2, T3, T4, T5>, IEquatable<T6>
    where T1 : ValueObjectBase<T1>, T2
    where T2 : T3
    where T3 : T4
    where T4 : T5
    where T5 : T6
{
   public static Boolean operator ==(ValueObjectBase<T1, T2, T3, T4, T5, T6> left, ValueObjectBase<T1, T2, T3, T4, T5, T6> right)
   {
      if (left is null && right is null)
      {
         return true;
      }

      if (left is null || right is null)
      {
         return false;
      }

      return left.Equals(right);
   }

   public static Boolean operator !=(ValueObjectBase<T1, T2, T3, T4, T5, T6> left, ValueObjectBase<T1, T2, T3, T4, T5, T6> right)
   {
      return !(left == right);
   }
   public Boolean Equals(T6 other)
   {
      return base.Equals(other);
   }
}

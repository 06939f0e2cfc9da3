/*
 * Gives value objects equality, hashing and text output from their properties, read by reflection.
 * ValueObjectBase<T> does the work. The two-, three- and four-parameter classes only add
 * IEquatable for the interfaces a type implements and ==/!= operators for those static types, and
 * all of them end in the same property comparison. Each instance takes its property list in the
 * constructor from a cache keyed by runtime type, so the list reflects the most derived class.
 */
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace ProdComOnline.Types.Infrastructure;
#pragma warning disable CA1205
public abstract class ValueObjectBase<T> : ValueObjectBase, IEquatable<T>, IEquatable<ValueObjectBase<T>>
	where T : ValueObjectBase<T>
{

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IReadOnlyList<PropertyInfo> properties;

	protected ValueObjectBase() => this.properties = PropertyCache[this.GetType()];

	/// <summary>
	/// The as-cast yields null for a value that is not a T, and Equals(T) then returns false.
	/// </summary>
	public bool Equals(ValueObjectBase<T>? other) => this.Equals(other as T);

	public override bool Equals(object? obj)
	{
		if (obj == null)
		{
			return false;
		}

		if (ReferenceEquals(this, obj))
		{
			return true;
		}

		// The exact runtime types must match, so a subclass instance never equals a base instance
		// even with identical property values.
		if (obj.GetType() != GetType())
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

		if (ReferenceEquals(this, other))
		{
			return true;
		}

		// Compares property by property and returns at the first difference. Both null counts as
		// equal, and one null counts as different.
		foreach (PropertyInfo propertyInfo in this.properties)
		{
			var leftValue = propertyInfo.GetValue(this);
			var rightValue = propertyInfo.GetValue(other);

			if (leftValue is null && rightValue is null)
			{
				continue;
			}

			if (leftValue is null || rightValue is null)
			{
				return false;
			}

			// This is reference inequality. Value-type properties come back as separate boxes, so
			// they reach the detailed checks below.
			if (leftValue != rightValue)
			{
				// Two empty strings are accepted here at once.
				if (leftValue is String && String.Empty.Equals(leftValue))
				{
					if (rightValue is String && String.Empty.Equals(rightValue))
					{
						continue;
					}
				}
				// Properties declared as string use ordinal string equality. This check must come
				// before the IEnumerable branch because string is enumerable.
				if (typeof(string).IsAssignableFrom(propertyInfo.PropertyType))
				{
					if (leftValue.Equals(rightValue))
					{
						continue;
					}
					return false;
				}

				// Dictionaries are equal when they have the same count and every key from either
				// side maps to equal values in both, with enumerable values compared in order. For
				// example, {a:1,b:2} equals {b:2,a:1}, but {a:1} differs from {a:2}.
				if (leftValue is IDictionary left && rightValue is IDictionary right)
				{
					if (left.Count != right.Count)
					{
						return false;
					}

					// Keys from both sides are visited, so each shared key is checked twice. A key
					// present on only one side fails the Contains test.
					foreach (var key in left.Keys.Cast<object>().Concat(right.Keys.Cast<object>()))
					{
						if (!left.Contains(key) || !right.Contains(key))
						{
							return false;
						}
						var leftEntry = left[key];
						var rightEntry = right[key];
						if (leftEntry is IEnumerable leftItems && rightEntry is IEnumerable rightItems)
						{
							if (IsEnumerableEqual(leftItems, rightItems))
							{
								continue;
							}
							return false;
						}

						if (!object.Equals(leftEntry, rightEntry))
						{
							return false;
						}
					}
					continue;
				}

				// Chosen by declared property type: arrays and lists are equal only with the same
				// items in the same order, so [1,2] equals [1,2] but not [2,1].
				if (typeof(IEnumerable).IsAssignableFrom(propertyInfo.PropertyType))
				{
					if (IsEnumerableEqual((IEnumerable)leftValue, (IEnumerable)rightValue))
					{
						continue;
					}
					return false;
				}

				// Any remaining value falls back to its own Equals, so a nested value object runs
				// this same comparison.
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
		// The seed is XORed with each non-null property hash. Equal values in two properties
		// cancel out. Collection properties other than strings are skipped, since they compare by
		// content.
		var hashCode = 36;
		foreach (PropertyInfo propertyInfo in this.properties)
		{
			var value = propertyInfo.GetValue(this);

			// Dictionaries are IEnumerable too, so they are skipped as well.
			if (value is not null && (value is string || value is not IEnumerable))
			{
				hashCode ^= value.GetHashCode();
			}
		}

		return hashCode;
	}

	/// <summary>
	/// Handles nulls first, then defers to Equals(ValueObjectBase&lt;T&gt;), which casts to T.
	/// </summary>
	public static bool operator ==(ValueObjectBase<T>? left, ValueObjectBase<T>? right)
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

	public static bool operator !=(ValueObjectBase<T>? left, ValueObjectBase<T>? right) => !(left == right);

	/// <summary>
	/// Concatenates name-value pairs of non-null properties with no separator, for example
	/// "Identifier": [X]"Caption": [Y]. Each value prints through its own ToString.
	/// </summary>
	public override string ToString()
	{
		var toStringValue = new StringBuilder();
		foreach (PropertyInfo propertyInfo in this.properties)
		{
			var value = propertyInfo.GetValue(this);

			if (value is not null)
			{
				_ = toStringValue.Append($"\"{propertyInfo.Name}\": [{value}]");
			}
		}
		return toStringValue.ToString();
	}

	/// <summary>
	/// Compares items in order with default object equality after casting. Sequences of different
	/// length are unequal.
	/// </summary>
	private static bool IsEnumerableEqual(IEnumerable leftValue, IEnumerable rightValue)
	{
		var lefts = leftValue.Cast<object>();
		var rights = rightValue.Cast<object>();

		return lefts.SequenceEqual(rights);
	}

}

/// <summary>
/// Adds equality against interface T2, so a T1 can be compared through an interface reference. The
/// constraint requires T1 to implement T2.
/// </summary>
public abstract class ValueObjectBase<T1, T2> :
	ValueObjectBase<T1>,
	IEquatable<T2>
	where T1 : ValueObjectBase<T1>, T2
{
	/// <summary>
	/// This resolves to Equals(object), so a null or differently typed T2 is unequal, and a value
	/// of the same runtime type goes through the property comparison.
	/// </summary>
	public bool Equals(T2 other) => base.Equals(other);

	public static bool operator ==(ValueObjectBase<T1, T2>? left, ValueObjectBase<T1, T2>? right)
	{
		if (left is null && right is null)
		{
			return true;
		}

		if (left is null || right is null)
		{
			return false;
		}

		// The right operand converts to ValueObjectBase<T1>, so this ends in the same property
		// comparison as the base operator.
		return ((ValueObjectBase<T1>)left).Equals(right);
	}

	public static bool operator !=(ValueObjectBase<T1, T2>? left, ValueObjectBase<T1, T2>? right) => !(left == right);
}

/// <summary>
/// Adds a third interface T3 that T2 extends. CalculateKeyRequest, for example, passes itself, its
/// feature interface and IRequest.
/// </summary>
public abstract class ValueObjectBase<T1, T2, T3> :
	ValueObjectBase<T1, T2>,
	IEquatable<T3>
	where T1 : ValueObjectBase<T1>, T2
	where T2 : T3
{
	/// <summary>
	/// Routes through Equals(object) like the two-parameter overload.
	/// </summary>
	public bool Equals(T3 other) => base.Equals(other);

	public static bool operator ==(ValueObjectBase<T1, T2, T3>? left, ValueObjectBase<T1, T2, T3>? right)
	{
		if (left is null && right is null)
		{
			return true;
		}

		if (left is null || right is null)
		{
			return false;
		}

		return ((ValueObjectBase<T1>)left).Equals(right);
	}

	public static bool operator !=(ValueObjectBase<T1, T2, T3>? left, ValueObjectBase<T1, T2, T3>? right) => !(left == right);
}

/// <summary>
/// Fourth level, for a type reachable through a chain of interfaces T2 : T3 : T4.
/// </summary>
public abstract class ValueObjectBase<T1, T2, T3, T4> :
	ValueObjectBase<T1, T2, T3>,
	IEquatable<T4>
	where T1 : ValueObjectBase<T1>, T2
	where T2 : T3
	where T3 : T4
{
	public bool Equals(T4 other) => base.Equals(other);

	public static bool operator ==(ValueObjectBase<T1, T2, T3, T4>? left, ValueObjectBase<T1, T2, T3, T4>? right)
	{
		if (left is null && right is null)
		{
			return true;
		}

		if (left is null || right is null)
		{
			return false;
		}

		// Same routing as the lower levels: null checks, then the property comparison.
		return ((ValueObjectBase<T1>)left).Equals(right);
	}

	public static bool operator !=(ValueObjectBase<T1, T2, T3, T4>? left, ValueObjectBase<T1, T2, T3, T4>? right) => !(left == right);
}
#pragma warning restore CA1205

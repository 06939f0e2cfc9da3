/*
 * Identifies a TEA2 parameter by its Code alone: every Equals overload narrows its argument to
 * Tea2ParameterId and compares codes, and GetHashCode mixes in the code's hash, so equal ids hash
 * alike in dictionaries and sets. Code is settable, so changing it while the id is a key strands
 * that entry.
 */
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a TEA2 ECU parameter identifier.
/// </summary>
[ExcludeFromCodeCoverage]
public class Tea2ParameterId : ITea2ParameterId
{
    /// <inheritdoc />
    public string Code { get; set; }

    /// <inheritdoc />
    public override bool Equals(
#pragma warning disable CS8765 // Nullability of type of parameter 'obj' doesn't match overridden member (possibly because of nullability attributes).
#pragma warning disable RCS1246 // Make class sealed.
        object obj)
#pragma warning restore RCS1246 // Make class sealed.
#pragma warning restore CS8765 // Nullability of type of parameter 'obj' doesn't match overridden member (possibly because of nullability attributes).
    {
        // Anything that is not a Tea2ParameterId, including a Tea2PlusParameterId with the same
        // code, becomes null here and compares unequal.
        return Equals(obj as Tea2ParameterId);
    }

    /// <inheritdoc />
    public bool Equals(IParameterId other)
    {
        return Equals(other as Tea2ParameterId);
    }

    /// <inheritdoc />
    public bool Equals(ITea2ParameterId other)
    {
        return Equals(other as Tea2ParameterId);
    }

    /// <inheritdoc />
    public bool Equals(Tea2ParameterId other)
    {
        // The class does not overload ==, so this is a plain reference null check.
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Ordinal, case-sensitive match; two ids whose Code is null count as equal.
        return other.Code == Code;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        unchecked
        {
            // The multiply by 397 may wrap, which unchecked allows; a null Code hashes as 1.
            // String hashes differ per process in .NET, so do not store this value.
            return (nameof(Tea2ParameterId).GetHashCode() * 397) ^ (Code?.GetHashCode() ?? 1);
        }
    }
}

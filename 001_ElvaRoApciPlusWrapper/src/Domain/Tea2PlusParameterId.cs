/*
 * Identifies a TEA2Plus parameter by Code only, following the same equality pattern as the TEA2
 * identifier. Every overload funnels into the typed Equals, and the hash combines the type name
 * with the code.
 */
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a TEA2Plus ECU parameter identifier.
/// </summary>
[ExcludeFromCodeCoverage]
public class Tea2PlusParameterId : ITea2PlusParameterId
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
        // A TEA2 id with an equal code still fails this cast and compares unequal.
        return Equals(obj as Tea2PlusParameterId);
    }

    /// <inheritdoc />
    public bool Equals(IParameterId other)
    {
        return Equals(other as Tea2PlusParameterId);
    }

    /// <inheritdoc />
    public bool Equals(ITea2PlusParameterId other)
    {
        return Equals(other as Tea2PlusParameterId);
    }

    /// <inheritdoc />
    public bool Equals(Tea2PlusParameterId other)
    {
        // This is a reference check, since == is not overloaded.
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Case-sensitive ordinal match; null codes on both sides count as equal.
        return other.Code == Code;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        unchecked
        {
            // Unchecked lets the multiply by 397 wrap, and a null Code hashes as 1. The type name
            // keeps it apart from a TEA2 id with the same code.
            return (nameof(Tea2PlusParameterId).GetHashCode() * 397) ^ (Code?.GetHashCode() ?? 1);
        }
    }
}

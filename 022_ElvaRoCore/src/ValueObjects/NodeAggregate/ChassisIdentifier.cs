/*
 * Holds a chassis identifier as an upper-cased five-character Series and the trailing Number. It
 * is parsed from one string of at least 11 characters, or padded into that form from separate
 * parts. Empty and the two static checks test for the blank value through value equality.
 */
using System.Diagnostics.CodeAnalysis;
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class ChassisIdentifier : ValueObjectBase<
        ChassisIdentifier, IChassisIdentifier>, IChassisIdentifier
{
    private const int chassisIdMaxLength = 11;
    private const int chassisSeriesMaxLength = 5;
    private const int chassisNumberMaxLength = 6;

    /// <summary>
    /// The two empty strings pad to five spaces plus "000000", and that 11-character string passes
    /// the constructor checks.
    /// </summary>
    public static readonly IChassisIdentifier Empty = new ChassisIdentifier("", "");

    public ChassisIdentifier(string chassisId)
    {
        if (string.IsNullOrWhiteSpace(chassisId))
        {
            throw new ArgumentException("chassisId can NOT be empty.", nameof(chassisId));
        }

        // Only a shorter string is rejected; a longer one is accepted and everything after index 5
        // goes into Number.
        if (chassisId.Length < chassisIdMaxLength)
        {
            throw new ArgumentException($"chassisId MUST be {chassisIdMaxLength} characters long.",
                nameof(chassisId));
        }

        Series = chassisId[..chassisSeriesMaxLength].ToUpperInvariant();
        Number = chassisId[chassisSeriesMaxLength..];
    }

    /// <summary>
    /// Series is left-aligned to width 5 and number is zero-padded to 6, so ("ab", "123") becomes
    /// "ab   000123", giving Series "AB   " and Number "000123".
    /// </summary>
    public ChassisIdentifier(string series, string number)
        : this($"{series,-chassisSeriesMaxLength}{number.PadLeft(chassisNumberMaxLength, '0')}")
    {
    }

    public string Series { get; }

    public string Number { get; }

    public override string ToString() =>
        $"{Series,-chassisSeriesMaxLength}{Number.PadLeft(chassisNumberMaxLength, '0')}";

    public static bool IsEmpty([NotNullWhen(false)] IChassisIdentifier chassisIdentifier) =>
        Empty.Equals(chassisIdentifier);

    public static bool IsNullOrEmpty([NotNullWhen(false)] IChassisIdentifier chassisIdentifier) =>
        chassisIdentifier is null || IsEmpty(chassisIdentifier);
}

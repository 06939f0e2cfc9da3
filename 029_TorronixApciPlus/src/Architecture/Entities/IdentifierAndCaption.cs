using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// Class primarily used for converting <see cref="IdentifierAndCaption.Identifier"/> and <see cref="IdentifierAndCaption.Caption"/>
/// from <see cref="AvailableTestplans.AvailableTestplan"/> and <see cref="AvailableParameter.Parameter"/> to target value record.
/// </summary>
public class IdentifierAndCaption
{
    /// <summary>
    /// Logging goes under the Tea2PlusStringRecord type, not this class.
    /// </summary>
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2PlusStringRecord)));

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    public string Identifier { get; private set; }

    /// <summary>
    /// Gets the caption.
    /// </summary>
    public string Caption { get => CaptionPropertyValue.ToString(); }

    /// <summary>
    /// Kept as the raw value for equality; Caption is only its text form.
    /// </summary>
    internal TextPropertyValue CaptionPropertyValue { get; private set; }

    /// <summary>
    /// Constructs a new instance of <see cref="IdentifierAndCaption"/>.
    /// </summary>
    public IdentifierAndCaption(string identifier, TextPropertyValue caption)
    {
        // Null arguments are rejected here, so later uses can rely on both being set.
        Check.NotNull.Require(log, identifier, nameof(identifier));
        Check.NotNull.Require(log, caption, nameof(caption));
        Identifier = identifier;
        CaptionPropertyValue = caption;
    }

    #region Equals, getHashCode
    /// <inheritdoc/>
    public bool Equals(IdentifierAndCaption? other)
    {
        if (other is null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Equality uses the caption value, not its text, so two values with the same text may
        // still differ.
        return Equals(other.Identifier, Identifier) && Equals(other.CaptionPropertyValue, CaptionPropertyValue);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        // Exact type check, so subclasses are never equal to this class, which keeps Equals
        // symmetric.
        if (obj.GetType() != typeof(IdentifierAndCaption))
            return false;

        return Equals((IdentifierAndCaption)obj);
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        unchecked
        {
            // Multiplying by 397 before the XOR means swapping the two hashes gives a different
            // result.
            return ((Identifier != null ? Identifier.GetHashCode() : 0) * 397)
                   ^ (CaptionPropertyValue != null ? CaptionPropertyValue.GetHashCode() : 0);
        }
    }
    #endregion
}

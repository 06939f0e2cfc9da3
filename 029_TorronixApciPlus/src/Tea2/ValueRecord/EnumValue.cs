/*
 * Holds one enum entry: a numeric value, an optional caption and a Byte code. Two entries are
 * equal when FloatingPointComparer.Approximates accepts their values and their captions and codes
 * match exactly.
 */
using System;
using Torronix.ApciPlus.Utilities;
namespace Torronix.ApciPlus.Tea2.ValueRecord;

public sealed class EnumValue
{
    public Double value;
    public String? caption;
    public Byte enumValueCode;

    #region IEquatable<EnumValue> Members

    public Boolean Equals(EnumValue? other)
    {
        if (other == null)
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // The caption comparison uses object.Equals, so two null captions count as equal.
        return (FloatingPointComparer.Approximates(other.value, value) && Equals(other.caption, caption) && other.enumValueCode == enumValueCode);
    }

    #endregion

    #region Overrides

    public override Boolean Equals(Object? obj)
    {
        if (obj == null)
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj.GetType() != typeof (EnumValue))
            return false;

        return Equals((EnumValue)obj);
    }

    public override Int32 GetHashCode()
    {
        unchecked
        {
            var result = value.GetHashCode();
            result = result*397 ^ (caption != null ? caption.GetHashCode() : 0);
            result = result*397 ^ enumValueCode.GetHashCode();
            return result;
        }
    }

    #endregion
}

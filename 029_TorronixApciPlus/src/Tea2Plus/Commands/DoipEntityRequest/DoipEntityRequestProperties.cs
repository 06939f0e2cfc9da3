using System;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

/// <summary>
/// Properties to be set on the command before running it
/// </summary>
public class DoipEntityRequestProperties
{
  public DoipEntityRequestProperties(EntityRequestProperty flags)
  {
    Flags = flags;
  }

  /// <summary>
  /// Set to configure EntityRequestProperty
  /// </summary>
  public EntityRequestProperty Flags { get; set; }

  public bool HasFlag(EntityRequestProperty propertyMask)
  {
    // True if any bit of the mask is set, while HasAllFlags needs every bit. An empty mask gives
    // false here and true there.
    return (Flags & propertyMask) > 0;
  }

  public bool HasAllFlags(EntityRequestProperty propertyMask)
  {
    return (Flags & propertyMask) == propertyMask;
  }

  public bool Equals(DoipEntityRequestProperties? other)
  {
    //Check whether the compared object is null.
    if (other is null)
    {
      return false;
    }
    //Check whether the compared object references the same data.
    if (ReferenceEquals(this, other))
    {
      return true;
    }

    return Equals(other.Flags, Flags);
  }

  public override bool Equals(object? obj)
  {
    if (obj is null)
    {
      return false;
    }

    if (ReferenceEquals(this, obj))
    {
      return true;
    }

    // An exact type match is required, so subclass instances never compare equal.
    if (obj.GetType() != typeof(DoipEntityRequestProperties))
    {
      return false;
    }

    return Equals((DoipEntityRequestProperties)obj);
  }

  public override int GetHashCode()
  {
    // Uses Flags only, matching Equals. Flags is settable, so changing it alters the hash of an
    // object already stored in a hashed collection.
    return Flags.GetHashCode();
  }
}

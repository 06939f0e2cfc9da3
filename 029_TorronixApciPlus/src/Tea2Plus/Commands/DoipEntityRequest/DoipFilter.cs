/*
 * Holds a filter's raw bytes and its type with value equality. Two filters are equal when their
 * bytes match element by element and their types are equal, whatever the instances.
 */
using System;
using System.Linq;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;

public class DoipFilter : IDoipFilter
{
  public DoipFilter(byte[] filterData, FilterType filterType)
  {
    FilterData = filterData;
    FilterType = filterType;
  }

  public byte[] FilterData { get; internal set; }
  public FilterType FilterType { get; internal set; }

  public bool Equals(DoipFilter? other)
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

    return FilterData.SequenceEqual(other.FilterData) &&
           Equals(other.FilterType, FilterType);
  }

  public override bool Equals(object? obj)
  {
    if (obj is null)
    {
      return false;
    }
    //Check whether the compared object references the same data.
    if (ReferenceEquals(this, obj))
    {
      return true;
    }

    // Requires an exact type match, so an instance of a subclass never equals a DoipFilter.
    if (obj.GetType() != typeof(DoipFilter))
    {
      return false;
    }

    return Equals((DoipFilter)obj);
  }

  public override int GetHashCode()
  {
    unchecked
    {
      var dataHash = 0;
      if (FilterData != null)
      {
        foreach (var dataByte in FilterData)
        {
          // A polynomial hash over the bytes that agrees with the byte-wise Equals. For bytes {1,
          // 2} it gives 1*31+2 = 33, then 33*397 = 13101 is XORed with the type's hash; unchecked
          // lets long arrays wrap instead of throwing.
          dataHash = dataHash * 31 + dataByte;
        }
      }
      return dataHash * 397 ^ FilterType.GetHashCode();
    }
  }
}

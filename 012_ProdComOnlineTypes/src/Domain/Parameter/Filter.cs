/*
 * Pairs a filter number with an exclusivity flag; J1587ParameterMetadata holds a list of these in
 * its Filters property.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class Filter : ValueObjectBase<Filter, IFilter>, IFilter, IEquatable<IFilter>
  {
    public int FilterId
    {
      get;
      set;
    }

    public bool IsExclusive
    {
      get;
      set;
    }
  }
}

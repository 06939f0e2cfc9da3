/*
 * A plain settable record of a caption, an id and the IsApcidbQuantity flag, with no logic beyond
 * ValueObjectBase.
 */
namespace ProdComOnline.Types.Domain.Value
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class PhysicalDimension : ValueObjectBase<PhysicalDimension, IPhysicalDimension>, IPhysicalDimension, IEquatable<IPhysicalDimension>
  {
    public string Caption
    {
      get;
      set;
    }

    public string Id
    {
      get;
      set;
    }

    public bool IsApcidbQuantity
    {
      get;
      set;
    }
  }
}

/*
 * Holds a chassis identifier as two strings, a series and a number; ProductId wraps one of these.
 */
namespace ProdComOnline.Types.Domain.Product
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class ChassisId : ValueObjectBase<ChassisId, IChassisId>, IChassisId, IEquatable<IChassisId>
  {
    public string Series
    {
      get;
      set;
    }

    public string Number
    {
      get;
      set;
    }
  }
}

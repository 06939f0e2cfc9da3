/*
 * Describes an ISO 14229 unit: id, caption, physical dimension id, a factor and offset from SI to
 * this unit, a decimals adjustment and an inversion flag.
 */
namespace ProdComOnline.Types.Domain.Value
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class Iso14229Unit : ValueObjectBase<Iso14229Unit, IUnit>, IUnit, IEquatable<IUnit>
  {
    public string Id
    {
      get;
      set;
    }

    /// <summary>
    /// Fixed to Iso14229 and has no setter, so no caller or deserializer can change it.
    /// </summary>
    public UnitType UnitType => UnitType.Iso14229;

    public string Caption
    {
      get; set;
    }

    public string PhysicalDimensionId
    {
      get;
      set;
    }

    public double FactorSIToUnit
    {
      get;
      set;
    }

    public double OffsetSIToUnit
    {
      get;
      set;
    }

    public int DeltaNumberOfDecimals
    {
      get;
      set;
    }

    public bool InvertCalculationSIToUnit
    {
      get; set;
    }
  }
}

/*
 * Describes a J1587 unit by id, quantity and unit codes, unit group, default-unit and visibility
 * bytes, and caption.
 */
namespace ProdComOnline.Types.Domain.Value
{
  using System;

  using ProdComOnline.Types.Infrastructure;

  public class J1587Unit : ValueObjectBase<J1587Unit, IUnit>, IUnit, IEquatable<IUnit>
  {
    public string Id
    {
      get;
      set;
    }

    /// <summary>
    /// Fixed to J1587 and has no setter, so neither callers nor deserialization can change it.
    /// </summary>
    public UnitType UnitType => UnitType.J1587;

    public byte QuantityCode
    {
      get;
      set;
    }

    public byte UnitCode
    {
      get; set;
    }

    public byte UnitGroup
    {
      get; set;
    }

    public byte DefaultUnit
    {
      get;
      set;
    }

    public byte Visible
    {
      get;
      set;
    }

    public string Caption
    {
      get;
      set;
    }
  }
}

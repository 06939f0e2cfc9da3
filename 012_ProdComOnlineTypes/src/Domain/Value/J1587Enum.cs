/*
 * Holds a 16-bit enum id and its list of values. The elements are interface-typed, so
 * J1587EnumValueConverter is applied to each item.
 */
namespace ProdComOnline.Types.Domain.Value
{
  using System.Collections.Generic;
  using System;

  using ProdComOnline.Types.Infrastructure;

  using Newtonsoft.Json;
  using ProdComOnline.Types.JsonConverters;

  public class J1587Enum : ValueObjectBase<J1587Enum, IJ1587Enum>, IJ1587Enum, IEquatable<IJ1587Enum>
  {
    public ushort EnumId
    {
      get;
      set;
    }

    [JsonProperty(ItemConverterType = typeof(J1587EnumValueConverter))]
    public IReadOnlyList<IJ1587EnumValue> EnumValues
    {
      get;
      set;
    }
  }
}

/*
 * Describes a J1587 parameter through many settable fields. These include its code, level, mask,
 * decimals, sign and data size; pre-offset, resolution and offset; limits given both as numbers
 * and as codes of other parameters; format and edit level; X and Y axis parameter codes and
 * counts; a checksum; group numbers; and filters. Only Filters needs a converter, because its
 * elements are interface-typed, while Groups holds plain unsigned integers.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System.Collections.Generic;
  using System;

  using ProdComOnline.Types.Infrastructure;

  using Newtonsoft.Json;
  using ProdComOnline.Types.JsonConverters;

  public class J1587ParameterMetadata : ValueObjectBase<J1587ParameterMetadata, IJ1587ParameterMetadata>, IJ1587ParameterMetadata, IEquatable<IJ1587ParameterMetadata>
  {
    public string ParameterCode
    {
      get;
      set;
    }

    public byte Level
    {
      get;
      set;
    }

    public int Mask
    {
      get;
      set;
    }

    public byte NumberOfDecimals
    {
      get;
      set;
    }

    /// <summary>
    /// Invert and Signed are bytes rather than bools, so they hold any value from 0 to 255 and are
    /// not limited to two states.
    /// </summary>
    public byte Invert
    {
      get;
      set;
    }

    public int EnumCode
    {
      get;
      set;
    }

    public byte QuantityCode
    {
      get;
      set;
    }

    public byte UnitCode
    {
      get;
      set;
    }

    /// <summary>
    /// PreOffset, Resolution and Offset are float while Min and Max are double, so the limits carry
    /// more precision than these three values.
    /// </summary>
    public float PreOffset
    {
      get;
      set;
    }

    public float Resolution
    {
      get;
      set;
    }

    public float Offset
    {
      get;
      set;
    }

    public double Min
    {
      get;
      set;
    }

    public double Max
    {
      get;
      set;
    }

    public string MinParameterCode
    {
      get;
      set;
    }

    public string MaxParameterCode
    {
      get;
      set;
    }

    public FormatType Format
    {
      get;
      set;
    }

    public byte DataSize
    {
      get;
      set;
    }

    public EditLevelType EditLevel
    {
      get;
      set;
    }

    public byte Signed
    {
      get;
      set;
    }

    public string XAxisParameterCode
    {
      get;
      set;
    }

    public string YAxisParameterCode
    {
      get;
      set;
    }

    /// <summary>
    /// The axis counts are signed shorts, so their range is -32768 to 32767.
    /// </summary>
    public short XAxisNumberOfData
    {
      get;
      set;
    }

    public short YAxisNumberOfData
    {
      get;
      set;
    }

    public int Checksum
    {
      get;
      set;
    }

    public IReadOnlyList<uint> Groups
    {
      get;
      set;
    }

    [JsonProperty(ItemConverterType = typeof(FilterConverter))]
    public IReadOnlyList<IFilter> Filters
    {
      get;
      set;
    }
  }
}

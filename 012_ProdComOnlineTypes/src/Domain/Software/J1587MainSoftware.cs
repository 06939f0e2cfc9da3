/*
 * Describes a J1587 main software by part number, byte order and flag bytes. It lists its MID
 * parameter bindings grouped under a byte key.
 */
namespace ProdComOnline.Types.Domain.Software
{
  using System.Collections.Generic;
  using System;

  using ProdComOnline.Types.Infrastructure;
  using ProdComOnline.Types.Domain.Parameter;

  using Newtonsoft.Json;
  using ProdComOnline.Types.JsonConverters;

  public class J1587MainSoftware : ValueObjectBase<J1587MainSoftware, IJ1587MainSoftware>, IJ1587MainSoftware, IEquatable<IJ1587MainSoftware>
  {
    public uint PartNumber
    {
      get;
      set;
    }

    public byte ByteOrder
    {
      get;
      set;
    }

    public byte Flags
    {
      get;
      set;
    }

    /// <summary>
    /// The converter sits on the property rather than in ItemConverterType, so
    /// MidParameterBindingConverter handles the whole nested dictionary of lists.
    /// </summary>
    [JsonConverter(typeof(MidParameterBindingConverter))]
    public IReadOnlyDictionary<byte, IReadOnlyList<IJ1587MidParameterBinding>> MidParameterBindings
    {
      get;
      set;
    }
  }
}

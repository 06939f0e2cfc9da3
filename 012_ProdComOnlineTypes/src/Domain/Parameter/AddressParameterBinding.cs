/*
 * Holds address-based binding settings for a parameter: a memory range, a byte-order flag, three
 * alignment values plus a struct alignment, and an access level. Every member is freely settable.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  using System;

  using ProdComOnline.Types.Infrastructure;
  using ProdComOnline.Types.JsonConverters;

  using Newtonsoft.Json;

  public class AddressParameterBinding : ValueObjectBase<AddressParameterBinding, IAddressParameterBinding>, IAddressParameterBinding, IEquatable<IAddressParameterBinding>
  {
    /// <summary>
    /// The range is typed by an interface, which Json.NET cannot create on its own, so
    /// MemoryRangeConverter reads and writes it.
    /// </summary>
    [JsonConverter(typeof(MemoryRangeConverter))]
    public IMemoryRange MemoryRange
    {
      get;
      set;
    }

    public bool IsBigEndian
    {
      get;
      set;
    }

    public int Alignment2
    {
      get;
      set;
    }

    public int Alignment4
    {
      get;
      set;
    }

    public int Alignment8
    {
      get;
      set;
    }

    public int StructAlignment
    {
      get;
      set;
    }

    public byte AccessLevel
    {
      get;
      set;
    }
  }
}

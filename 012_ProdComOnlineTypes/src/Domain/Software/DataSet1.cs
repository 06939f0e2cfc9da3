/*
 * Groups a part number with RAM, flash and per-area EEPROM password records and a raw byte buffer.
 * Each password member is interface-typed and uses its own converter.
 */
namespace ProdComOnline.Types.Domain.Software
{
  using System.Collections.Generic;
  using System;

  using ProdComOnline.Types.Infrastructure;

  using Newtonsoft.Json;

  using JsonConverters;

  public class DataSet1 : ValueObjectBase<DataSet1, IDataSet1>, IDataSet1, IEquatable<IDataSet1>
  {
    public uint PartNumber
    {
      get;
      set;
    }

    [JsonConverter(typeof(DataSet1RamPasswordConverter))]
    public IDataSet1RamPassword RamPassword
    {
      get;
      set;
    }

    [JsonConverter(typeof(DataSet1FlashPasswordConverter))]
    public IDataSet1FlashPassword FlashPassword
    {
      get;
      set;
    }

    [JsonProperty(ItemConverterType = typeof(DataSet1EepromPasswordConverter))]
    public IReadOnlyDictionary<byte, IDataSet1EepromPassword> EepromPasswords
    {
      get;
      set;
    }

    /// <summary>
    /// The setter is private, so by default Json.NET does not fill the buffer when reading JSON.
    /// Only SetBuffer, called from inside this assembly, assigns it.
    /// </summary>
    public byte[] Buffer
    {
      get; private set;
    }

    /// <summary>
    /// Stores the array reference as given, so any later change to the caller's array shows through
    /// Buffer.
    /// </summary>
    internal void SetBuffer(byte[] buffer)
    {
      Buffer = buffer;
    }
  }
}

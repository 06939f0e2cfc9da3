/*
 * Settable memory range; Newtonsoft reads its interface-typed address through
 * MemoryAddressConverter, and Size is a uint that defaults to 0.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public class MemoryRange : ValueObjectBase<MemoryRange, IMemoryRange>, IMemoryRange
{
  [JsonConverter(typeof(MemoryAddressConverter))]
  public required IMemoryAddress MemoryAddress { get; set; }

  public uint Size { get; set; }
}

/*
 * DID-based parameter binding: a 16-bit data identifier, byte order, separate read and read-write
 * access levels, and DidDataSize as a uint.
 */
using Newtonsoft.Json;
using ProdComOnline.Types.Infrastructure;
using ProdComOnline.Types.JsonConverters;

namespace ProdComOnline.Types.Domain.Parameter;

public interface IDidParameterBinding : IEquatable<IDidParameterBinding>
{
  bool IsBigEndian { get; }

  ushort DataIdentifier { get; }

  byte ReadAccessLevel { get; }

  byte ReadWriteAccessLevel { get; }

  uint DidDataSize { get; }
}

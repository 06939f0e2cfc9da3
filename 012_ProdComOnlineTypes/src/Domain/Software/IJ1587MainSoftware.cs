/*
 * J1587 main software: a part number, byte order and flags bytes, and MID parameter bindings
 * grouped under byte keys.
 */
using ProdComOnline.Types.Domain.Parameter;
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Domain.Software;

public interface IJ1587MainSoftware : IEquatable<IJ1587MainSoftware>
{
  uint PartNumber { get; }

  byte ByteOrder { get; }

  byte Flags { get; }

  IReadOnlyDictionary<byte, IReadOnlyList<IJ1587MidParameterBinding>> MidParameterBindings { get; }
}

/*
 * CAN form of the ISO 15765 information: speed, channel and CAN ids, plus a DoIP flag alongside an
 * optional nested ISO 13400 description.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public interface IIso15765CanConnectionInformation : IIso15765ConnectionInformation, IEquatable<IIso15765CanConnectionInformation>
{
  uint Speed { get; }
  uint Channel { get; }
  IReadOnlyList<uint> CanIds { get; }
  bool IsDoipSupported { get; }
  IIso13400ConnectionInformation? Iso13400ConnectionInformation { get; }
}

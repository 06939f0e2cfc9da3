/*
 * Internal lookup for J1939 SPN/PGN metadata and slot descriptions.
 */
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.J1939.Metadata;

internal interface IJ1939MetadataProvider
{
  IReadOnlyList<SpnPgn> GetPgnMetadata(uint? pgnNumber, uint? spn = null);
  /// <summary>
  /// A call with a plain uint argument binds to this single-result overload; to reach the list
  /// overload, pass null, a uint?, or an spn argument.
  /// </summary>
  SpnPgn GetPgnMetadata(uint pgnNumber);

  Slot GetSlot(int slotNumber);
}

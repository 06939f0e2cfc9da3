/*
 * Cache key made of a source address byte and a PGN, with equality defined on the key type itself.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.J1939.Engine;

internal interface IJ1939AcknowledgeCacheKey : IEquatable<IJ1939AcknowledgeCacheKey>
{
  byte SourceAddress { get; }

  int Pgn { get; }
}

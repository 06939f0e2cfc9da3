/*
 * Internal store of J1939 acknowledge states under keys built from source address and PGN; Get
 * returns a nullable value, so callers can receive null instead of a state, and Clear takes no
 * arguments.
 */
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.J1939.Engine;

internal interface IJ1939AcknowledgeCache
{
  void Add(IJ1939AcknowledgeCacheKey key, J1939Acknowledge acknowledge);

  J1939Acknowledge? Get(IJ1939AcknowledgeCacheKey key);
  void Clear();
}

/*
 * Acknowledge state; NA is listed first, so default(J1939Acknowledge) is NA.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.J1939.Engine;

internal enum J1939Acknowledge
{
  NA,
  ACK,
  NACK
}

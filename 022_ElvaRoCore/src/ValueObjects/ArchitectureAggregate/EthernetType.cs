/*
 * Ethernet selection stored in a byte; A is 0, which makes it the default, and B is 1.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public enum EthernetType : byte
{
  A = 0,
  B = 1,
}

/*
 * Four connection modes numbered 0 to 3 in declaration order, with TorronixGroup as the default
 * value.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public enum ConnectionModeType
{
  TorronixGroup,
  NonTorronixGroup,
  StandaloneTorronixGroup,
  StandaloneNonTorronixGroup,
}

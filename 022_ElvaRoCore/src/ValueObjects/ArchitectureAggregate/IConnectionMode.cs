/*
 * Connection mode wrapper around a single ConnectionModeType, with equality on its own interface.
 */
namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate;

public interface IConnectionMode : IEquatable<IConnectionMode>
{
  ConnectionModeType Type { get; }
}

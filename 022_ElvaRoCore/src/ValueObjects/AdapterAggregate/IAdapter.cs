/*
 * Base adapter contract that combines a name with equality and IDisposable.
 */
namespace ElvaRo.Core.ValueObjects.AdapterAggregate;

public interface IAdapter : IEquatable<IAdapter>, IDisposable
{
  string Name { get; }
}

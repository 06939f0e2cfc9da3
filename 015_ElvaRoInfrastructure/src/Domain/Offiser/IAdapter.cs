namespace ElvaRo.Infrastructure.Domain.Offiser;

/// <summary>
/// Exposes which adapter kind an implementation is through AdapterType.
/// </summary>
public interface IAdapter
{
    AdapterType AdapterType { get; }
}

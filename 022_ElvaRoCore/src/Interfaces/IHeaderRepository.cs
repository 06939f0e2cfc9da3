using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Holds the last header received from a client.
/// </summary>
public interface IHeaderRepository
{
    void AddOrUpdate(IHeader header);

    void Delete();

    IHeader Get();
}

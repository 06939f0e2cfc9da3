// The store of the last request header, which the facade fills on every call
// and the infrastructure (HeaderRepository) implements and reads for tokens and log metadata.
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Holds the header of the latest request.
/// </summary>
public interface IHeaderRepository
{
  void AddOrUpdate(IHeader header);

  void Delete();

  IHeader Get();
}

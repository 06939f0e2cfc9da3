/*
 * Declares the offline preparer service, which holds no state and has only an empty parameterless
 * constructor.
 */
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;
using ElvaRo.Infrastructure.Interfaces;

namespace ElvaRo.Infrastructure.Services;

internal class OfflinePreparerService : IOfflinePreparerService
{
    public OfflinePreparerService()
    {
    }
}

/*
 * Request to prepare offline packages for several chassis in one language.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

internal class PrepareOfflineRequest
{
    public IReadOnlyList<PreparationInfo> PreparationInfos { get; set; }

    public string Language { get; set; }
}

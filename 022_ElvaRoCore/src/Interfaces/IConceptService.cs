using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// Downloads the concept files for a chassis and tells whether the last download succeeded.
/// </summary>
public interface IConceptService
{
    bool AreConceptsDownloaded { get; }

    Task DownloadConcepts(string userLanguage, IChassisIdentifier chassisIdentifier);
}

/*
 * Supplies concepts without network access by finding a stored package for the chassis under the
 * concept endpoint and deserializing the response saved in it.
 */
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Domain;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;

using ProdComOnline.Types.Features.Concepts;
using System.Net.Http;

namespace ElvaRo.Core.ActorModel.Services.Concept;

[InternetConnectivity(InternetConnectivityType.Offline)]
internal class OfflineConceptService : ConceptServiceBase
{
    private readonly IPackageManagerService packageManagerService;

    public OfflineConceptService(
        ILogService logService,
        ISerializer serializer,
        DownloadOptions downloadOptions,
        IPackageManagerService packageManagerService) : base(logService, serializer, downloadOptions)
    {
        this.packageManagerService = packageManagerService;
    }

    protected override Task<ILoadConceptsResponse?> LoadConceptsAsync(
        string userLanguage,
        IChassisIdentifier chassisIdentifier,
        long conceptVersion,
        int totalConceptsCount)
    {
        var packageQuery = new PackageQuery
        {
            Uri = RelativePath,
            Method = HttpMethod.Get
        };

        // With no stored package, returns null, and the base class then logs and returns without
        // changing any files or the version.
        var packages = packageManagerService.GetStoredPackages(chassisIdentifier, packageQuery);
        if (packages.IsNullOrEmpty())
        {
            LogService.Warn($"No Packages were found for '{chassisIdentifier}'.");
            return Task.FromResult<ILoadConceptsResponse?>(null);
        }

        // Only the first operation of the first package is read, so the concept JSON and the
        // version both come from that one saved payload; an empty operation list throws here, and
        // the base class's catch handles it.
        var jsonResponse = packages[0].Operations[0].Response;
        var response = Serializer.DeserializeFromJson<LoadConceptsResponse>(jsonResponse);

        return Task.FromResult<ILoadConceptsResponse?>(response);
    }
}

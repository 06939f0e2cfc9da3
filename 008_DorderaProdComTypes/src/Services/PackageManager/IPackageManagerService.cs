/*
 * Prepares offline packages as an observable progress stream, queries stored packages and
 * resources, and saves, sends and updates operation reports and package status. CanPrepareOffline
 * is a separate query that a caller can check before calling PrepareOffline.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Services.ProductService;

namespace Dordera.ProdCom.Types.Services.PackageManager;

public interface IPackageManagerService
{
    public IObservable<IPrepareOfflineProgress> PrepareOffline(
        IHeader header,
        IReadOnlyList<IPrepareOfflineRequest> requests);

    /// <summary>
    /// All three filters default to null, so a call with no arguments is allowed; the
    /// implementation decides what null means.
    /// </summary>
    public IReadOnlyList<IOfflinePackage> GetStoredPackages(
        IReadOnlyList<IChassisIdentifier> chassisIdentifiers = null,
        IPackageQuery query = null,
        IReadOnlyList<string> omitFields = null);

    public IReadOnlyList<IResource> GetStoredResources(IReadOnlyList<string> uris);

    public IPackageManagerResponse SaveReport(IReadOnlyList<IOperationReportRequest> reportInputs);

    public IPackageManagerResponse SendReport(IReadOnlyList<IChassisIdentifier> chassisIds, IHeader header);

    public IPackageManagerResponse UpdateOperationPackageStatus(
        IChassisIdentifier chassisIdentifier,
        string id,
        OperationPackageStatus status);

    bool CanPrepareOffline();
}

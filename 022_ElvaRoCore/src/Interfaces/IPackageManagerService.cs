/*
 * Offline package service: PrepareOffline streams output objects for a header and its inputs, the
 * GetStored methods return packages and resources synchronously, and the report and status calls
 * each complete asynchronously with one output. CanPrepareOffline is a synchronous boolean query.
 */
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;

namespace ElvaRo.Core.Interfaces;

public interface IPackageManagerService
{
  IObservable<IPrepareOfflineOutput> PrepareOffline(IHeader header, IReadOnlyList<IPrepareOfflineInput> prepareOfflineInputs);

  IReadOnlyList<IOfflinePackage> GetStoredPackages(IChassisIdentifier? chassisId = null, IPackageQuery? query = null, IReadOnlyList<string>? omitFields = null);
  /// <summary>
  /// Because both overloads default every parameter, a call with no arguments or with a bare null
  /// first argument is ambiguous to the compiler; pass a typed chassis identifier or list.
  /// </summary>
  IReadOnlyList<IOfflinePackage> GetStoredPackages(IReadOnlyList<IChassisIdentifier>? chassisIds = null, IPackageQuery? query = null, IReadOnlyList<string>? omitFields = null);

  IReadOnlyList<IResource> GetStoredResources(IReadOnlyList<string> uris);

  Task<IPackageManagerOutput> SaveReport(IReadOnlyList<IOperationReportInput> reportInputs);
  Task<IPackageManagerOutput> SendReport(IReadOnlyList<IChassisIdentifier> chassisIds, IHeader header);

  Task<IPackageManagerOutput> UpdateOperationPackageStatus(IChassisIdentifier chassisIdentifier, string id, OperationPackageStatus status);

  bool CanPrepareOffline();
}

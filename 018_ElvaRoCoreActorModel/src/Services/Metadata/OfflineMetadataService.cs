/*
 * Loads node metadata without a network connection by replaying stored backend responses for a
 * product's chassis. Its guards check the node list and the chassis identifier. It then asks the
 * package manager for packages recorded under the shared node-information path and POST. It
 * deserializes each recorded operation's response and maps it to a data-source container. Each
 * container is saved into a cached data source named after the chassis. A failure in one operation
 * is logged and skipped, so the other operations still load.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ProdComOnline.Types.Features.NodeInformation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ElvaRo.Core.ActorModel.Interfaces;

namespace ElvaRo.Core.ActorModel.Services.Metadata
{
    [InternetConnectivity(InternetConnectivityType.Offline)]
    internal class OfflineMetadataService : MetadataServiceBase, IMetadataService
    {
        private readonly IPackageManagerService packageManagerService;
        private readonly ISerializer serializer;
        private readonly IMapperService mapperService;
        private readonly IDataSourceFactory dataSourceFactory;
        private readonly ILogService logService;

        public OfflineMetadataService(
            IPackageManagerService packageManagerService,
            ISerializer serializer,
            IMapperService mapperService,
            IDataSourceFactory dataSourceFactory,
            ILogService logService)
        {
            this.packageManagerService = packageManagerService;
            this.serializer = serializer;
            this.mapperService = mapperService;
            this.dataSourceFactory = dataSourceFactory;
            this.logService = logService;
        }

        /// <summary>
        /// Runs synchronously and always returns a completed task. The nodes are only checked for
        /// emptiness; which data gets loaded is decided by the chassis identifier alone.
        /// </summary>
        public Task DownloadMetadata(IProductInformation productInformtion, IReadOnlyList<INode> nodes)
        {
            if (nodes.IsNullOrEmpty())
            {
                logService.Warn("Nodes are empty, nothing will be loaded.");
                return Task.CompletedTask;
            }

            // The null-conditional access sends a null product information into the same chassis
            // check, so it is logged as a missing chassis instead of throwing.
            if (ChassisIdentifier.IsNullOrEmpty(productInformtion?.ChassisId))
            {
                logService.Warn("ChassisId is NULL, nothing will be loaded.");
                return Task.CompletedTask;
            }


            IChassisIdentifier chassisId = productInformtion.ChassisId;

            var offlinePackagePredefinedQuery = new PackageQuery
            {
                Uri = RelativePath,
                Method = HttpMethod.Post
            };

            // Packages are looked up by chassis and by the predefined query, not by the individual
            // nodes passed in.
            var packages = packageManagerService.GetStoredPackages(productInformtion.ChassisId, offlinePackagePredefinedQuery);

            if (packages.IsNullOrEmpty())
            {
                logService.Warn($"No Packages were found for '{chassisId}'.");
                return Task.CompletedTask;
            }
            // One cached data source is created per call. It is named by the chassis identifier's
            // string form, and every container from this call is saved into it.
            var dataSource = dataSourceFactory.CreateDataSource(chassisId.ToString(), DataSourceType.Cached);

            // Flattens the operations of every package, so a chassis with two packages of three
            // operations each gives six save attempts.
            foreach (var package in packages.SelectMany(p => p.Operations))
            {
                try
                {
                    NodeInformationResponse nodeInformationResponse = serializer.DeserializeFromJson<NodeInformationResponse>(package.Response);

                    var container = mapperService.Map<ApciPlus.Domain.Containers.IDataSourceContainer>(nodeInformationResponse);

                    dataSource.SaveDataSourceContainer(container);
                }
                catch (Exception ex)
                {
                    // The error is logged, and the loop moves on to the next operation. A single
                    // bad stored response therefore never stops the remaining ones from loading.
                    logService.Error(ex.CreateReport());
                    continue;
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the chassis identifier shared by the most nodes, ignoring nodes with no usable
        /// identifier. For chassis A, B, A the result is A. On a tie, the stable ordering keeps the
        /// group met first. A null or empty list, or a list where no node has a chassis, gives
        /// null.
        /// </summary>
        private static IChassisIdentifier ExtractChassisId(IReadOnlyList<INode> nodes)
        {
            if (nodes == null || !nodes.Any())
                return null;

            return nodes
                .Where(n => !ChassisIdentifier.IsNullOrEmpty(n.ProductIdentifier?.ChassisIdentifier))
                .GroupBy(n => n.ProductIdentifier.ChassisIdentifier)
                .OrderByDescending(g => g.Count())
                .Select(g => g.Key)
                .FirstOrDefault();
        }
    }
}

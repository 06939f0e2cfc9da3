/*
 * Fetches node metadata from the backend and stores it in memory for a product's chassis. The
 * incoming nodes are filtered and deduplicated by type-specific rules. The nodes that remain are
 * mapped into a single request, which is posted as UTF-8 JSON to the shared node-information path.
 * The gzip-read response is deserialized, mapped to a data-source container, and saved into a
 * memory data source named after the chassis. Any failure in the HTTP step is rethrown to the
 * caller as a communication exception. Other failures, such as null nodes or mapping errors, are
 * logged and swallowed.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ActorModel.Interfaces;
using ProdComOnline.Types.Features.NodeInformation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ElvaRo.Core.ActorModel.Services.Metadata
{
    [InternetConnectivity(InternetConnectivityType.Online)]
    internal class OnlineMetadataService : MetadataServiceBase, IMetadataService
    {
        private readonly IBackendHttpService backendHttpService;
        private readonly ISerializer serializer;
        private readonly IMapperService mapperService;
        private readonly IDataSourceFactory dataSourceFactory;
        private readonly ILogService logService;

        public OnlineMetadataService(IBackendHttpService backendHttpService,
                                     ISerializer serializer,
                                     IMapperService mapperService,
                                     IDataSourceFactory dataSourceFactory,
                                     ILogService logService)
        {
            ArgumentNullException.ThrowIfNull(backendHttpService, nameof(backendHttpService));
            ArgumentNullException.ThrowIfNull(serializer, nameof(serializer));
            ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
            ArgumentNullException.ThrowIfNull(dataSourceFactory, nameof(dataSourceFactory));
            ArgumentNullException.ThrowIfNull(logService, nameof(logService));

            this.backendHttpService = backendHttpService;
            this.serializer = serializer;
            this.mapperService = mapperService;
            this.dataSourceFactory = dataSourceFactory;
            this.logService = logService;
        }

        public async Task DownloadMetadata(IProductInformation productInformtion, IReadOnlyList<INode> nodes)
        {
            try
            {
                // Runs inside the try block, so a null node list throws there and ends in the
                // general catch, where it is logged as a warning.
                IReadOnlyList<INode> filteredNodes = FilterNodes(nodes);

                if (filteredNodes.IsNullOrEmpty())
                {
                    logService.Warn("Nodes are empty, nothing will be loaded.");
                    return;
                }

                if (ChassisIdentifier.IsNullOrEmpty(productInformtion?.ChassisId))
                {
                    logService.Warn("ChassisId is NULL, nothing will be loaded.");
                    return;
                }

                // The log text relies on each node's string form.
                logService.Info($"Retrieving information for nodes: '{string.Join(", ", filteredNodes)}'.");

                NodeInformationRequest nodeInformationRequest = mapperService.Map<NodeInformationRequest>(filteredNodes);

                INodeInformationResponse response = await GetNodeInformationAsync(nodeInformationRequest);

                // Returns without saving anything. GetNodeInformationAsync only reaches this point
                // with a deserialized value, so null would come only from deserialization.
                if (response == null)
                {
                    return;
                }

                var dataSourceContainer = mapperService.Map<IDataSourceContainer>(response);

                // A new memory data source is created for each download, keyed by the chassis
                // identifier's string form.
                dataSourceFactory.CreateDataSource(productInformtion.ChassisId.ToString(), DataSourceType.Memory)
                                 .SaveDataSourceContainer(dataSourceContainer);
            }
            catch (ProdComOnlineCommunicationException ex)
            {
                // GetNodeInformationAsync wraps every failure in this exception type, so backend
                // problems always reach the caller after being logged here a second time.
                logService.Warn($"Error to DownloadMetadata: {ex.Message}");
                throw;
            }
            catch (Exception ex)
            {
                // Failures outside the HTTP step, such as filtering, mapping or saving, are logged
                // and not rethrown, so the caller sees a normal completion.
                logService.Warn($"Error to DownloadMetadata: {ex.Message}");
            }
        }

        private async Task<INodeInformationResponse> GetNodeInformationAsync(INodeInformationRequest request)
        {
            try
            {
                string requestContent = serializer.SerializeToJson(request, true);
                // The content is sent as UTF-8 with an application/json media type.
                var httpRequestContent = new StringContent(requestContent, Encoding.UTF8, "application/json");

                HttpResponseMessage httpResponse = await backendHttpService
                   .PostAsync(RelativePath, httpRequestContent);

                // A non-success status throws here. Like any other error in this method, it is
                // rewrapped below as a communication exception.
                httpResponse.EnsureSuccessStatusCode();

                string responseContent = await httpResponse.ReadAsGzipStringAsync();


                return serializer.DeserializeFromJson<NodeInformationResponse>(responseContent);
            }
            catch (Exception ex)
            {
                logService.Warn($"Error when receiving Node Information Response. " +
                        $"ERROR: '{ex.Message}'");
                throw new ProdComOnlineCommunicationException(ex);
            }
        }

        /// <summary>
        /// Because the groups are concatenated as CAN, then SOVD, then J1587, keeping the first
        /// node per Id favours them in that order. For a CAN node and a SOVD node that both have Id
        /// 5, the CAN node is kept.
        /// </summary>
        private static IReadOnlyList<INode> FilterNodes(IReadOnlyList<INode> nodes)
        {
            // As nodes are also registered via SOVD there will be duplicates among the nodes.
            // The filtered nodes are grouped by their NodeId and only the first node of each group is kept.
            return FilterIso15765Nodes(nodes.OfType<IIso15765CanNode>().ToList()).Cast<INode>()
                .Concat(FilterIso15765Nodes(nodes.OfType<IIso15765SovdNode>().ToList()).Cast<INode>())
                .Concat(FilterJ1587Nodes(nodes.OfType<IJ1587Node>().ToList()).Cast<INode>())
                .GroupBy(fn => fn.Id)
                .Select(g => g.First())
                .ToList();
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a node passes when it has main software, a
        /// name and a software part number, or when it has a non-blank hardware part number, or a
        /// non-blank bootloader part number. For example, a node with a null name but a hardware
        /// part number still passes.
        /// </summary>
        private static IReadOnlyList<IIso15765CanNode> FilterIso15765Nodes(IReadOnlyList<IIso15765CanNode> nodes)
        {
            return nodes.Where(x =>
                x.MainSoftware != null &&
                x.NodeName != null &&
                !string.IsNullOrWhiteSpace(x.MainSoftware?.PartNumber) ||
                !string.IsNullOrWhiteSpace(x.MainHardware?.PartNumber) ||
                !string.IsNullOrWhiteSpace(x.PrimaryBootloader?.PartNumber)
                ).ToList();
        }

        /// <summary>
        /// SOVD nodes need all three conditions: main software, a name, and a non-blank software
        /// part number.
        /// </summary>
        private static IReadOnlyList<IIso15765SovdNode> FilterIso15765Nodes(IReadOnlyList<IIso15765SovdNode> nodes)
        {
            return nodes.Where(x =>
                x.MainSoftware != null &&
                x.NodeName != null &&
                !string.IsNullOrWhiteSpace(x.MainSoftware.PartNumber)).ToList();
        }

        private static IReadOnlyList<IJ1587Node> FilterJ1587Nodes(IReadOnlyList<IJ1587Node> nodes)
        {
            // J1587 nodes only need main software with a non-blank part number; their node name is
            // not checked.
            return nodes.Where(x => x.MainSoftware != null && !string.IsNullOrWhiteSpace(x.MainSoftware.PartNumber)).ToList();
        }
    }
}

#nullable enable
namespace Dordera.ProdCom.Types.Model.Package
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the prepare offline request.
    /// </summary>
    public class PrepareOfflineRequest : ValueObjectBase<PrepareOfflineRequest, IPrepareOfflineRequest>, IPrepareOfflineRequest
    {
        /// <summary>
        ///     <inheritdoc cref="IPrepareOfflineRequest.ChassisIdentifier" />
        /// </summary>
        [JsonConverter(typeof(ChassisIdentifierConverter))]
        public IChassisIdentifier ChassisIdentifier { get; set; } = null!;

        /// <summary>
        ///     <inheritdoc cref="IPrepareOfflineRequest.PackageRequests" />
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(PackageRequestConverter))]
        public IReadOnlyList<IPackageRequest> PackageRequests { get; set; } = null!;

        /// <summary>
        ///     <inheritdoc cref="IPrepareOfflineRequest.RepairOrderNumber" />
        /// </summary>
        public string? RepairOrderNumber { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IPrepareOfflineRequest.ExtraInformation" />
        /// </summary>
        public IReadOnlyDictionary<string, string>? ExtraInformation { get; set; }
    }
}

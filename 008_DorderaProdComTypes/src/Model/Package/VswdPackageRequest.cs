#nullable enable
namespace Dordera.ProdCom.Types.Model.Package
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;
    using Dordera.ProdCom.Types.Model.Vswd;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the package request for Vswd type.
    /// </summary>
    public class VswdPackageRequest : ValueObjectBase<VswdPackageRequest, IVswdPackageRequest, IPackageRequest>, IVswdPackageRequest
    {
        /// <summary>
        ///     <inheritdoc cref="IVswdPackageRequest.DisplayText" />
        /// </summary>
        public string DisplayText { get; set; } = null!;

        /// <summary>
        ///     <inheritdoc cref="IVswdPackageRequest.Operation" />
        /// </summary>
        [JsonConverter(typeof(OperationConverter))]
        public IOperation Operation { get; set; } = null!;

        /// <summary>
        ///     <inheritdoc cref="IVswdPackageRequest.RequestedNodeIdentifierList" />
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(NodeIdentifierConverter))]
        public IReadOnlyList<INodeIdentifier>? RequestedNodeIdentifierList { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IVswdPackageRequest.NodesToReplace" />
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(ReplaceNodeInformationConverter))]
        public IReadOnlyList<IReplaceNodeInformation>? NodesToReplace { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IVswdPackageRequest.NodesToRemove" />
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(NodeIdentifierConverter))]
        public IReadOnlyList<INodeIdentifier>? NodesToRemove { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IPackageRequest.ExtraInformation" />
        /// </summary>
        public IReadOnlyDictionary<string, string>? ExtraInformation { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IPackageRequest.Type" />
        /// </summary>
        public PackageRequestType Type => PackageRequestType.Vswd;
    }
}

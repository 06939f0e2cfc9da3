#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Connection;
    using Newtonsoft.Json;
    using Converters;

    /// <summary>
    ///     Object holding the J1587 node information.
    /// </summary>
    public class J1587Node : ValueObjectBase<J1587Node, IJ1587Node, INode>, IJ1587Node
    {
        /// <summary>
        ///     The node downloader.
        /// </summary>
        [JsonConverter(typeof(SoftwareConverter))]
        public ISoftware? Downloader { get; set; }

        /// <summary>
        ///     The list of node sub data.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(SoftwareConverter))]
        public IReadOnlyList<ISoftware>? SubDataList { get; set; }

        /// <summary>
        ///     The list of node sub-software.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(SoftwareConverter))]
        public IReadOnlyList<ISoftware>? SubSoftwareList { get; set; }

        /// <summary>
        ///     The list of node sub complementary software.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(SoftwareConverter))]
        public IReadOnlyList<ISoftware>? SubComplementarySoftwareList { get; set; }

        /// <summary>
        ///     <inheritdoc cref="INode{J1587NodeIdentifier,J1587ConnectionSpeed}.NodeIdentifier" />
        /// </summary>
        [JsonConverter(typeof(NodeIdentifierConverter))]
        public IJ1587NodeIdentifier NodeIdentifier { get; set; } = null!;

        /// <summary>
        ///     The number of the node template document.
        /// </summary>
        public int NodeTemplateDocumentNumber { get; set; }

        /// <summary>
        ///     The main node software.
        /// </summary>
        [JsonConverter(typeof(SoftwareConverter))]
        public ISoftware? MainSoftware { get; set; }

        /// <summary>
        ///     The node main hardware.
        /// </summary>
        [JsonConverter(typeof(HardwareConverter))]
        public IHardware? MainHardware { get; set; }

        /// <summary>
        ///     The list of node sub data.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(SoftwareConverter))]
        public IReadOnlyList<ISoftware>? DataList { get; set; }

        /// <summary>
        ///     The list of node sub-hardware.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(HardwareConverter))]
        public IReadOnlyList<IHardware>? SubHardwareList { get; set; }

        /// <summary>
        ///     The list of complementary software.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(SoftwareConverter))]
        public IReadOnlyList<ISoftware>? ComplementarySoftwareList { get; set; }

        /// <summary>
        ///     The product identifier.
        /// </summary>
        [JsonConverter(typeof(ProductIdentifierConverter))]
        public IProductIdentifier? ProductIdentifier { get; set; }

        /// <summary>
        ///     <inheritdoc cref="INode{J1587NodeIdentifier,J1587ConnectionSpeed}.ConnectionInformation" />
        /// </summary>
        [JsonConverter(typeof(ConnectionSpeedConverter))]
        public IJ1587ConnectionSpeed? ConnectionInformation { get; set; }

        /// <summary>
        ///     <inheritdoc cref="INode.CommunicationProtocol"/>
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => Model.Node.CommunicationProtocol.J1587;

        /// <summary>
        ///     <inheritdoc />
        /// </summary>
        INodeIdentifier INode.NodeIdentifier => this.NodeIdentifier;

        /// <summary>
        ///     <inheritdoc />
        /// </summary>
        IConnectionSpeed INode.ConnectionInformation => this.ConnectionInformation!;

        /// <summary>
        ///     <inheritdoc />
        /// </summary>
        public bool Equals(INode<IJ1587NodeIdentifier, IJ1587ConnectionSpeed?> other)
            => base.Equals(other);

        /// <summary>
        ///     It is not possible to convert the string to a <see cref="J1587Node" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="mid">Value to be converted.</param>
        /// <returns>The converted Mid.</returns>
        public static implicit operator J1587Node(string? mid)
        {
            // Throws InvalidCastException when the string is null or not an integer.
            J1587NodeIdentifier? nodeIdentifier = mid;
            // Only the identifier is filled; software, hardware and connection information stay
            // null.
            return new J1587Node { NodeIdentifier = nodeIdentifier! };
        }

        /// <summary>
        ///     It is not possible to convert the integer to a <see cref="J1587Node" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="mid">Value to be converted.</param>
        /// <returns>The converted Mid.</returns>
        public static implicit operator J1587Node(int mid)
        {
            // Any integer is accepted as the Mid, including negative values, with no range check.
            J1587NodeIdentifier? nodeIdentifier = mid;
            // The int conversion never returns null, so the suppression cannot hide a null here.
            return new J1587Node { NodeIdentifier = nodeIdentifier! };
        }
    }
}

#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Connection;
    using Newtonsoft.Json;
    using Converters;

    /// <summary>
    ///     Object holding the J1939 node information.
    /// </summary>
    public class J1939Node : ValueObjectBase<J1939Node, IJ1939Node, INode>, IJ1939Node
    {
        /// <summary>
        ///     <inheritdoc cref="INode{J1939NodeIdentifier,J1939ConnectionSpeed}.NodeIdentifier" />
        /// </summary>
        [JsonConverter(typeof(NodeIdentifierConverter))]
        public IJ1939NodeIdentifier NodeIdentifier { get; set; } = null!;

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
        ///     The ECU part number.
        /// </summary>
        public string? PartNumber { get; set; }

        /// <summary>
        ///     The ECU serial number.
        /// </summary>
        public string? SerialNumber { get; set; }

        /// <summary>
        ///     The ECU Location.
        /// </summary>
        public string? Location { get; set; }

        /// <summary>
        ///     The ECU Type.
        /// </summary>
        public string? Type { get; set; }

        /// <summary>
        ///     The ECU Manufacturer name.
        /// </summary>
        public string? ManufacturerName { get; set; }

        /// <summary>
        ///     The ECU Software Id return from SA permanent response.
        /// </summary>
        public string? SoftwareIdentification { get; set; }

        /// <summary>
        ///     <inheritdoc cref="INode{J1939NodeIdentifier,J1939ConnectionSpeed}.ConnectionInformation" />
        /// </summary>
        [JsonConverter(typeof(ConnectionSpeedConverter))]
        public IJ1939ConnectionSpeed? ConnectionInformation { get; set; }

        /// <summary>
        ///     <inheritdoc cref="INode.CommunicationProtocol"/>
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => Model.Node.CommunicationProtocol.J1939;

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
        public bool Equals(INode<IJ1939NodeIdentifier, IJ1939ConnectionSpeed?> other)
            => base.Equals(other);

        /// <summary>
        ///     It is not possible to convert the integer to an <see cref="J1939Node" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="sourceAddress">Value to be converted.</param>
        /// <returns>The converted source address.</returns>
        public static implicit operator J1939Node(int sourceAddress)
        {
            // Any integer becomes the source address; no range is enforced.
            J1939NodeIdentifier? nodeIdentifier = sourceAddress;
            // Only the identifier is set; PartNumber, Location and the other descriptive strings
            // stay null.
            return new J1939Node { NodeIdentifier = nodeIdentifier! };
        }
    }
}

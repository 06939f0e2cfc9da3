#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Connection;
    using Newtonsoft.Json;
    using Converters;

    /// <summary>
    ///     Object holding the ISO14229 node information.
    /// </summary>
    public class Iso14229Node : ValueObjectBase<Iso14229Node, IIso14229Node, INode>, IIso14229Node
    {
        /// <summary>
        ///     <inheritdoc cref="INode{Iso14229NodeIdentifier,Iso14229ConnectionSpeed}.NodeIdentifier" />
        /// </summary>
        [JsonConverter(typeof(NodeIdentifierConverter))]
        public IIso14229NodeIdentifier NodeIdentifier { get; set; } = null!;

        /// <summary>
        ///     The primary bootloader.
        /// </summary>
        [JsonConverter(typeof(SoftwareConverter))]
        public ISoftware? PrimaryBootloader { get; set; }

        /// <summary>
        ///     The secondary bootloader
        /// </summary>
        [JsonConverter(typeof(SoftwareConverter))]
        public ISoftware? SecondaryBootloader { get; set; }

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
        ///     The list of data patch.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(SoftwareConverter))]
        public IReadOnlyList<ISoftware>? DataPatchList { get; set; }

        /// <summary>
        ///     The product identifier.
        /// </summary>
        [JsonConverter(typeof(ProductIdentifierConverter))]
        public IProductIdentifier? ProductIdentifier { get; set; }

        /// <summary>
        ///     <inheritdoc cref="INode{Iso14229NodeIdentifier,Iso14229ConnectionSpeed}.ConnectionInformation" />
        /// </summary>
        [JsonConverter(typeof(ConnectionSpeedConverter))]
        public IIso14229ConnectionSpeed? ConnectionInformation { get; set; }
        
        /// <summary>
        ///     Specifies if the DoIP protocol is supported.
        /// </summary>
        public bool IsDoipSupported { get; set; }
        
        /// <summary>
        ///     Specifies if the DoIP protocol is present.
        /// </summary>
        public bool IsDoipPresent { get; set; }
        
        /// <summary>
        ///     <inheritdoc cref="INode.CommunicationProtocol"/>
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => Model.Node.CommunicationProtocol.ISO14229;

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
        public bool Equals(INode<IIso14229NodeIdentifier, IIso14229ConnectionSpeed?> other)
            => base.Equals(other);

        /// <summary>
        ///     It is not possible to convert the string to a <see cref="IIso14229Node" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="nodeNameString">Value to be converted.</param>
        /// <returns>The converted node name.</returns>
        public static implicit operator Iso14229Node(string? nodeNameString)
        {
            // A null string goes on to the NodeName conversion, which dereferences it without a
            // check; malformed names throw InvalidCastException from there.
            Iso14229NodeIdentifier? nodeIdentifier = nodeNameString;
            // NodeIdentifier is declared non-null and set with the suppression operator; every
            // other property keeps its default.
            return new Iso14229Node { NodeIdentifier = nodeIdentifier! };
        }
    }
}

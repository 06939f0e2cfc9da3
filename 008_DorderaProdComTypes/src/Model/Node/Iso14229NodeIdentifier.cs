#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Newtonsoft.Json;
    using Converters;

    /// <summary>
    ///     Object holding the ISO 14229 node identification.
    /// </summary>
    public class Iso14229NodeIdentifier : ValueObjectBase<Iso14229NodeIdentifier, IIso14229NodeIdentifier, INodeIdentifier>, IIso14229NodeIdentifier
    {
        /// <summary>
        ///     <inheritdoc cref="IIso14229NodeIdentifier.NodeName" />
        /// </summary>
        [JsonConverter(typeof(NodeNameConverter))]
        public INodeName? NodeName { get; set; }

        /// <summary>
        ///     <inheritdoc cref="INodeIdentifier.CommunicationProtocol" />
        /// </summary>
        public CommunicationProtocol CommunicationProtocol { get; }

        /// <summary>
        ///     <inheritdoc cref="IIso14229NodeIdentifier.SourceAddress"/>
        /// </summary>
        public int SourceAddress { get; set; }
        
        /// <summary>
        ///     It is not possible to convert the string to a <see cref="Iso14229NodeIdentifier" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="nodeNameString">Value to be converted.</param>
        /// <returns>The converted node name.</returns>
        public static implicit operator Iso14229NodeIdentifier(string? nodeNameString)
        {
            // Parse errors from NodeName surface here as InvalidCastException; nothing catches
            // them in this conversion.
            NodeName? nodeName = nodeNameString;
            // CommunicationProtocol has no initializer or setter here, so it stays at the enum's
            // default value.
            return new Iso14229NodeIdentifier { NodeName = nodeName! };
        }
    }
}

namespace Dordera.ProdCom.Types.Model.Vswd
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    using Newtonsoft.Json;

    /// <summary>
    /// The<see cref="ReplaceNodeInformation" /> class defines the node information after replacement.
    /// </summary>
    public class ReplaceNodeInformation : ValueObjectBase<ReplaceNodeInformation, IReplaceNodeInformation>, IReplaceNodeInformation
    {
        /// <inheritdoc />
        [JsonConverter(typeof(NodeIdentifierConverter))]
        public INodeIdentifier? NodeIdentifier { get; set; }

        /// <inheritdoc />
        public int NewHardwarePartnumber { get; set; }

        /// <inheritdoc />
        public string? SerialNumber { get; set; }
    }
}

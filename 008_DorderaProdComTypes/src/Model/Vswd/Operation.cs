namespace Dordera.ProdCom.Types.Model.Vswd
{
    using System.Collections.Generic;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    using Newtonsoft.Json;

    /// <summary>
    /// The<see cref="Operation" /> class defines a vehicle service and development environment (getsd) operation.
    /// </summary>
    public class Operation : ValueObjectBase<Operation, IOperation>, IOperation
    {
        /// <inheritdoc />
        public Action Type { get; set; }

        /// <inheritdoc />
        public string? KitNo { get; set; }

        /// <inheritdoc />
        public string? CampaignNo { get; set; }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(LanguageVariantConverter))]
        public IReadOnlyList<ILanguageVariant>? ChangeLanguageVariants { get; set; }
        
        /// <inheritdoc />
        public string? Customer { get; set; }

        /// <inheritdoc />
        public string? District { get; set; }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(NodeConverter))]
        public IReadOnlyList<Iso14229Node>? Iso14229Nodes { get; set; }
    }
}

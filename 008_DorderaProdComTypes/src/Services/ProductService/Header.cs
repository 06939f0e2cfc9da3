namespace Dordera.ProdCom.Types.Services.ProductService
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Device;

    using Newtonsoft.Json;

    /// <summary>
    /// The <see cref="Header"/> class defines the common response header.
    /// </summary>
    public class Header : ValueObjectBase<Header, IHeader>, IHeader
    {
        /// <summary>
        /// Gets or sets a interface representing the communication adapter.
        /// </summary>
        [JsonConverter(typeof(AdapterConverter))]
        public IAdapter? Adapter { get; set; }

        /// <inheritdoc/>
        public string? Token { get; set; }

        /// <inheritdoc/>
        public string? UserLanguage { get; set; }

        /// <inheritdoc/>
        public string? SessionId { get; set; }

        /// <inheritdoc/>
        public string? ApplicationApiKey { get; set; }

        /// <inheritdoc/>
        public string? ApplicationIdentifier { get; set; }

        /// <inheritdoc/>
        public string? ApplicationVersion { get; set; }

        /// <inheritdoc/>
        public string? SuiteIdentifier { get; set; }

        /// <inheritdoc/>
        public string? TraceState { get; set; }
    }
}

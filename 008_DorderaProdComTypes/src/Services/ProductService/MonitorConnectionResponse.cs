namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Model.Connection;

    using Newtonsoft.Json;

    /// <summary>
    /// The <see cref="MonitorConnectionResponse"/> class defines the monitor connection response.
    /// </summary>
    public class MonitorConnectionResponse : IMonitorConnectionResponse
    {
        /// <inheritdoc/>
        [JsonConverter(typeof(MonitorConnectionReadoutConverter))]
        public IMonitorConnectionReadout? MonitorConnectionReadout { get; set; }

        /// <inheritdoc/>
        public uint Progress { get; set; }
    }
}

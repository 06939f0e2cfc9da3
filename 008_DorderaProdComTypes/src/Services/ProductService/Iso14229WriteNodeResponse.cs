namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;
    using Dordera.ProdCom.Types.Model.Parameter;
    using Dordera.ProdCom.Types.Model.Software;

    using Newtonsoft.Json;

    /// <summary>
    /// The <see cref="Iso14229WriteNodeResponse"/> class defines the write node response type for
    /// the ISO 14229 communication protocol.
    /// </summary>
    public interface IIso14229WriteNodeResponse : IEquatable<IIso14229WriteNodeResponse>, IWriteNodeResponse
    {
        /// <summary>
        /// Gets the programming result for the bootloader activation.
        /// </summary>
        IProgrammingResult? BootloaderResult { get; }

        /// <inheritdoc />
        new CommunicationProtocol CommunicationProtocol => CommunicationProtocol.ISO14229;

        /// <summary>
        /// The explicit implementation routes the base interface to the ISO 14229 default, so both
        /// views report the same protocol.
        /// </summary>
        CommunicationProtocol IWriteNodeResponse.CommunicationProtocol => this.CommunicationProtocol;
    }

    /// <summary>
    /// Equality is value-based across the concrete type and both interfaces, so ProgrammingResult
    /// and BootloaderResult take part in it.
    /// </summary>
    public class Iso14229WriteNodeResponse : ValueObjectBase<Iso14229WriteNodeResponse, IIso14229WriteNodeResponse, IWriteNodeResponse>, IIso14229WriteNodeResponse
    {
        /// <inheritdoc />
        public uint Progress { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(ProgrammingResultConverter))]
        public IProgrammingResult? ProgrammingResult { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(ProgrammingResultConverter))]
        public IProgrammingResult? BootloaderResult { get; set; }
    }
}

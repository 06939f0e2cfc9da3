namespace Dordera.ProdCom.Types.Services.ProductService
{
    using System;
    using System.Collections.Generic;

    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;
    using Dordera.ProdCom.Types.Model.Parameter;
    using Dordera.ProdCom.Types.Model.Software;

    using Newtonsoft.Json;

    /// <summary>
    /// The <see cref="J1587WriteNodeResponse"/> class defines the write node response type for
    /// the J1587 communication protocol.
    /// </summary>
    public interface IJ1587WriteNodeResponse : IEquatable<IJ1587WriteNodeResponse>, IWriteNodeResponse
    {
        /// <summary>
        /// Gets the unpatched parameters.
        /// These parameters are programmed successfully,
        /// but there is no suitable hardware configuration
        /// for the requested software part number or kit number.
        /// </summary>
        IReadOnlyList<IWriteParameterInput> UnpatchedParameters { get; }

        /// <inheritdoc />
        new CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;

        /// <summary>
        /// The explicit implementation routes the base interface to the J1587 default, so both
        /// views report the same protocol.
        /// </summary>
        CommunicationProtocol IWriteNodeResponse.CommunicationProtocol => this.CommunicationProtocol;
    }

    /// <summary>
    /// UnpatchedParameters may be null here even though the interface declares it non-nullable, so
    /// readers must allow for null.
    /// </summary>
    public class J1587WriteNodeResponse : ValueObjectBase<J1587WriteNodeResponse, IJ1587WriteNodeResponse, IWriteNodeResponse>, IJ1587WriteNodeResponse
    {
        /// <inheritdoc />
        public uint Progress { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IWriteParameterInput>? UnpatchedParameters { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(ProgrammingResultConverter))]
        public IProgrammingResult? ProgrammingResult { get; set; }
    }
}

using System;
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Parameter;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Services.ProductService
{
    /// <summary>
    /// The <see cref="WriteParameterResponse"/> class defines the write parameter response type.
    /// </summary>
    public class WriteParameterResponse : ValueObjectBase<WriteParameterResponse, IWriteParameterResponse, IResponse>, IWriteParameterResponse
    {
        /// <inheritdoc/>
        [JsonConverter(typeof(WriteParameterErrorConverter))]
        public IWriteParameterError? WriteParameterError { get; set; }

        /// <inheritdoc/>
        public uint Progress { get; set; }
    }
}

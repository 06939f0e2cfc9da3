/*
 * Carries chassis identifiers plus a header for a send-report request, read from JSON.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using Dordera.ProdCom.Types.Services.ProductService;
using Newtonsoft.Json;

namespace GrpcServer.Domain
{

    class SendReportMessage
    {
        /// <summary>
        /// ItemConverterType applies the converter to each list element, not to the list itself.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(ChassisIdentifierConverter))]
        public IReadOnlyList<IChassisIdentifier> ChassisIds { get; set; }

        /// <summary>
        /// Here the converter handles the single Header value.
        /// </summary>
        [JsonConverter(typeof(HeaderConverter))]
        public IHeader Header { get; set; }
        

    }
}

/*
 * Holds the report inputs for a save request, read from JSON with Newtonsoft.Json.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json;

namespace GrpcServer.Domain
{

    class SaveReportMessage
    {
        /// <summary>
        /// The items are interfaces, so each one is read through OperationReportRequestConverter
        /// rather than built directly.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(OperationReportRequestConverter))]
        public IReadOnlyList<IOperationReportRequest> ReportInputs { get; set; }
    }
}

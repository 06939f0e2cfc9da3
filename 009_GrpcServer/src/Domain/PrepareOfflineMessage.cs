/*
 * Request body for preparing packages offline: a list of requests plus one header shared by the
 * whole call.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Services.ProductService;
using Dordera.ProdCom.Types.Model.Package;

namespace GrpcServer.Domain;

internal class PrepareOfflineMessage
{
    /// <summary>
    /// Each request element is materialised through its own converter.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(PrepareOfflineRequestConverter))]
    public IReadOnlyList<IPrepareOfflineRequest> Requests { get; set; }
    
    /// <summary>
    /// The interface-typed header is deserialised by a converter.
    /// </summary>
    [JsonConverter(typeof(HeaderConverter))]
    public IHeader Header { get; set; }
}

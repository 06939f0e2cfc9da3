/*
 * Describes a report call for one chassis: the HTTP method, the target URI, a body and optional
 * headers. The chassis and body are interface-typed, so their attached converters build the
 * concrete types when JSON is read.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Package;

public class OperationReportRequest : ValueObjectBase<OperationReportRequest, IOperationReportRequest>, IOperationReportRequest
{
    [JsonConverter(typeof(ChassisIdentifierConverter))]
    public IChassisIdentifier ChassisIdentifier { get; set; } = default!;

    public HttpMethodType HttpMethod { get; set; }

    public string Uri { get; set; } = default!;

    [JsonConverter(typeof(ReportBodyConverter))]
    public IReportBody Body { get; set; } = default!;

    /// <summary>
    /// May be null.
    /// </summary>
    public IReadOnlyDictionary<string, string>? Headers { get; set; }
}

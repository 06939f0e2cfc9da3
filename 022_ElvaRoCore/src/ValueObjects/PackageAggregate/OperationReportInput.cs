/*
 * Describes an HTTP report for a chassis through its method, URI, body and headers, all of which
 * are optional and settable.
 */
using Newtonsoft.Json;
using ElvaRo.Core.Converters;
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.PackageAggregate;
public class OperationReportInput : IOperationReportInput
{
    /// <summary>
    /// Newtonsoft.Json reads and writes this field through ChassisIdentifierConverter.
    /// </summary>
    [JsonConverter(typeof(ChassisIdentifierConverter))]
    public ChassisIdentifier? ChassisIdentifier { get; set; }

    public HttpMethodType HttpMethod { get; set; }

    public string? Uri { get; set; }

    public ReportBody? Body { get; set; }

    public IReadOnlyDictionary<string, string>? Headers { get; set; }
}

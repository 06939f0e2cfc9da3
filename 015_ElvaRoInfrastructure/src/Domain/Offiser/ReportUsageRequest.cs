/*
 * Usage report for an offline package and chassis, made of recorded HTTP calls, each with a
 * method, a URI, headers and a typed body. Here the package id is text rather than a Guid.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public class ReportBody
{
    public string Content { get; set; }

    public ContentType Type { get; set; }
}

public class ReportUsageInput
{
    public string HttpMethod { get; set; }

    public string Uri { get; set; }

    public ReportBody Body { get; set; }

    public IReadOnlyDictionary<string, string> Headers { get; set; }
}

public class ReportUsageRequest
{
    public string OffiserPackageId { get; set; }

    public ChassisId ChassisIdentifier { get; set; }

    public IReadOnlyList<ReportUsageInput> Reports { get; set; }
}

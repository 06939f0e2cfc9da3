/*
 * Report body holding Content text tagged with its ContentType.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class ReportBody : IReportBody
{
    public string Content { get; set; }

    public ContentType Type { get; set; }
}

namespace ElvaRo.Core.ValueObjects.PackageAggregate;

/// <summary>
/// Describes the type of a <see cref="IReportBody"/>. 
/// </summary>
public enum ContentType
{
    /// <summary>
    /// Use when <see cref="IReportBody"/> contains Json.
    /// </summary>
    Json,
    /// <summary>
    /// Use when <see cref="IReportBody"/> contains Xml.
    /// </summary>
    Xml,
    /// <summary>
    /// Use when <see cref="IReportBody"/> is split into the content part and the attachment part.
    /// </summary>
    FormData
}

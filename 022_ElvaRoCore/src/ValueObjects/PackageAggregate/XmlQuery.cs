/*
 * Holds the XPath string of an Xml query, which stays null until it is assigned.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class XmlQuery : IXmlQuery
{
    public string XPath { get; set; } = default!;
}

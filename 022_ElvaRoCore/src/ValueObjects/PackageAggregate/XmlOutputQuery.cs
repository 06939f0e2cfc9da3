/*
 * XmlQuery used as an output query, with Type fixed to Xml.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class XmlOutputQuery : XmlQuery, IXmlOutputQuery
{
    public OutputType Type => OutputType.Xml;
}

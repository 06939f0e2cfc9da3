/*
 * An Xml query used as input, with Type fixed to InputType.Xml.
 */
namespace ElvaRo.Core.ValueObjects.PackageAggregate;

public class XmlInputQuery : XmlQuery, IXmlInputQuery
{
    public InputType Type => InputType.Xml;
}

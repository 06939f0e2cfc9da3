/*
 * Output-query counterparts of the input queries share IOutputQuery: a JSON query with an optional
 * comparer and an XML query holding an XPath, each with a fixed OutputType.
 */
using Dordera.ProdCom.Types.Infrastructure;

namespace Dordera.ProdCom.Types.Model.Package;

public class JsonOutputQuery : ValueObjectBase<JsonOutputQuery, IJsonOutputQuery, IJsonQuery, IOutputQuery>, IJsonOutputQuery
{
    public OutputType Type => OutputType.Json;
    /// <summary>
    /// Nullable here, unlike the input side, so an output query may carry no comparer.
    /// </summary>
    public object? Comparer { get; set; }
}

public class XmlOutputQuery : ValueObjectBase<XmlOutputQuery, IXmlOutputQuery, IXmlQuery, IOutputQuery>, IXmlOutputQuery
{
    public OutputType Type => OutputType.Xml;
    public string XPath { get; set; } = default!;
}

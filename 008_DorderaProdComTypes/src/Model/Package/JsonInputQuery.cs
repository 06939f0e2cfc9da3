/*
 * Three input-query shapes share IInputQuery, and each fixes its own InputType: a JSON query with
 * an object comparer, a Gql query with a string comparer, and an XML query holding an XPath.
 */
using Dordera.ProdCom.Types.Infrastructure;

namespace Dordera.ProdCom.Types.Model.Package;

public class JsonInputQuery : ValueObjectBase<JsonInputQuery, IJsonInputQuery, IInputQuery, IJsonQuery>, IJsonInputQuery
{
    public InputType Type => InputType.Json;
    /// <summary>
    /// Typed as object, so any JSON value shape fits. It starts null despite default!.
    /// </summary>
    public object Comparer { get; set; } = default!;
}

public class GqlInputQuery : ValueObjectBase<GqlInputQuery, IGqlInputQuery, IInputQuery, IGqlQuery>, IGqlInputQuery
{
    public InputType Type => InputType.Gql;
    public string Comparer { get; set; } = default!;
}

public class XmlInputQuery : ValueObjectBase<XmlInputQuery, IXmlInputQuery, IInputQuery, IXmlQuery>, IXmlInputQuery
{
    public InputType Type => InputType.Xml;
    public string XPath { get; set; } = default!;
}

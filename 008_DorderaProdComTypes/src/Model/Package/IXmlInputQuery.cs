using System;

namespace Dordera.ProdCom.Types.Model.Package;

/// <summary>
/// Input query that picks data by XPath.
/// </summary>
public interface IXmlInputQuery : IInputQuery, IXmlQuery, IEquatable<IXmlInputQuery>
{
}

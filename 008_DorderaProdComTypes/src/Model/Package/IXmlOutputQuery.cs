using System;

namespace Dordera.ProdCom.Types.Model.Package;

/// <summary>
/// Output query read by XPath.
/// </summary>
public interface IXmlOutputQuery : IXmlQuery, IOutputQuery, IEquatable<IXmlOutputQuery>
{
}

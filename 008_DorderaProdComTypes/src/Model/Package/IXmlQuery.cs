/*
 * Xml query that selects data with an XPath expression string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IXmlQuery : IEquatable<IXmlQuery>
    {
        public string XPath { get; }
    }
}

/*
 * Output side of a package query, typed as Json or Xml.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IOutputQuery : IEquatable<IOutputQuery>
    {
        public OutputType Type { get; }
    }
}

/*
 * Input side of a package query, typed as Json, Gql or Xml.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IInputQuery : IEquatable<IInputQuery>
    {
        public InputType Type { get; }
    }
}

/*
 * Gql query whose comparer is a string, unlike the object comparer of IJsonQuery.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IGqlQuery : IEquatable<IGqlQuery>
    {
        public string Comparer { get; }
    }
}

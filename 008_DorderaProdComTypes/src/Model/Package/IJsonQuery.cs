/*
 * Json query whose comparer is an untyped object rather than a string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IJsonQuery : IEquatable<IJsonQuery>
    {
        public object Comparer { get; }
    }
}

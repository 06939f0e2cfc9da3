/*
 * Query definition: target URI, HTTP method, and the input and output query types.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IPackageQuery : IEquatable<IPackageQuery>
    {
        public string Uri { get; }

        public HttpMethodType Method { get; }

        public IInputQuery Input { get; }

        public IOutputQuery Output { get; }
    }
}

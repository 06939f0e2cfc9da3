/*
 * Resource addressed by a URI, whose content is carried as a Base64 string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Package
{
    public interface IResource : IEquatable<IResource>
    {
        public string Uri { get; }

        public string Base64EncodedContent { get; }
    }
}

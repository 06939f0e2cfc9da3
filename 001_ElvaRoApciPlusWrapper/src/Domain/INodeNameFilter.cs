/*
 * A node request filter that lists node names.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface INodeNameFilter : INodeRequestFilter
    {
        IReadOnlyList<INodeName> NodeNames { get; }
    }
}

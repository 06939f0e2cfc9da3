/*
 * A node request filter that lists the Tea2Plus node IDs to match.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface INodeIdFilter : INodeRequestFilter
    {
        IReadOnlyList<ITea2PlusNodeId> NodeIdList { get; }
    }
}

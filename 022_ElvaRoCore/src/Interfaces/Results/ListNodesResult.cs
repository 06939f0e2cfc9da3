/*
 * Reports one node, or null, together with progress and an optional error.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class ListNodesResult : IListNodesResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }

        public INode? Node { get; set; }
    }
}

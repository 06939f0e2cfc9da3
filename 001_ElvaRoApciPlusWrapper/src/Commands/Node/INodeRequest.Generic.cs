/*
 * Narrows a node request's filter and properties to specific types, and the new members hide the
 * base ones.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Node;

public interface INodeRequest<out TFilter, out TNodeRequestProperties> : INodeRequest
where TFilter : INodeRequestFilter
where TNodeRequestProperties : INodeRequestProperties
{
    new TFilter Filter { get; }

    new TNodeRequestProperties Properties { get; }

}

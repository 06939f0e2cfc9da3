/*
 * Progress response carrying the list of Tea2 nodes from a broadcast control request.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.BroadcastControl.Tea2;

public interface ITea2BroadcastControlResponse : IProgressResponse
{
    IReadOnlyList<ITea2Node> BroadcastControlResults { get; }
}

/*
 * Progress response for a Tea2 vehicle parameter update, with updated nodes, fingerprints per node
 * id and an optional parameter context. Node-parameter pairs are kept in a list, so a node may
 * repeat.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;

public interface ITea2VehicleParameterUpdateResponse : IProgressResponse
{
    IReadOnlyList<IUpdateNode> Results { get; }
    IReadOnlyDictionary<ITea2NodeId, List<IFingerprint>> Fingerprints { get; }
    IParameterContext? ParameterContext { get; }
    IReadOnlyList<KeyValuePair<ITea2Node, ITea2Parameter>> Parameters { get; }
}

using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;

public interface ITea2ParameterResponse : IParameterResponse
{
    new IReadOnlyDictionary<ITea2NodeId, IReadOnlyList<IFingerprint>>? Fingerprints { get; }

    /// <summary>
    /// Builds a new dictionary on every access; a null Fingerprints yields null despite the
    /// non-nullable return.
    /// </summary>
    IReadOnlyDictionary<INodeId, IReadOnlyList<IFingerprint>> IParameterResponse.Fingerprints =>
        Fingerprints?.ToDictionary(i => (INodeId)i.Key, i => i.Value)!;
}

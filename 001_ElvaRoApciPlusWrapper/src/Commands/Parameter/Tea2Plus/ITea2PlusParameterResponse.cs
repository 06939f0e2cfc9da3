using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;

public interface ITea2PlusParameterResponse : IParameterResponse
{
    new IReadOnlyDictionary<ITea2PlusNodeId, IReadOnlyList<IFingerprint>>? Fingerprints { get; }

    /// <summary>
    /// Builds a new dictionary on every access; a null Fingerprints yields null despite the
    /// non-nullable return.
    /// </summary>
    IReadOnlyDictionary<INodeId, IReadOnlyList<IFingerprint>> IParameterResponse.Fingerprints =>
        Fingerprints?.ToDictionary(i => (INodeId)i.Key, i => i.Value)!;
}

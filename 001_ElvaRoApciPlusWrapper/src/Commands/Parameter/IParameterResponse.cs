/*
 * Progress response with fingerprints grouped by node id, plus the parameter results.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter;

public interface IParameterResponse : IProgressResponse
{
    IReadOnlyDictionary<INodeId, IReadOnlyList<IFingerprint>> Fingerprints { get; }
    IParameterResults ParameterResults { get; }
}

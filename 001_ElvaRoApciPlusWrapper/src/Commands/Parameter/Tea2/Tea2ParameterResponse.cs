/*
 * Plain data carrier for one Tea2 parameter-read response: the fingerprints grouped by node id,
 * the parameter results, a progress value, a nullable cancellation flag and an optional wrapper
 * exception.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;

public class Tea2ParameterResponse : ITea2ParameterResponse
{
    /// <inheritdoc />
    public IReadOnlyDictionary<ITea2NodeId, IReadOnlyList<IFingerprint>>? Fingerprints { get; set; }

    /// <inheritdoc />
    public IParameterResults? ParameterResults { get; set; }

    /// <inheritdoc />
    public uint Progress { get; set; }

    /// <inheritdoc />
    public bool? Cancelled { get; set; }

    /// <inheritdoc />
    public ApciPlusWrapperException? Error { get; set; }
}

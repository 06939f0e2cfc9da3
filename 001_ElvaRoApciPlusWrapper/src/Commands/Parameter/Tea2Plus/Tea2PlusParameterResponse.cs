/*
 * Plain data carrier for one Tea2Plus parameter-read response: the fingerprints grouped by
 * Tea2Plus node id, the parameter results, a progress value, a nullable cancellation flag and an
 * optional wrapper exception.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;

public class Tea2PlusParameterResponse : ITea2PlusParameterResponse
{
    /// <inheritdoc />
    public IReadOnlyDictionary<ITea2PlusNodeId, IReadOnlyList<IFingerprint>>? Fingerprints { get; set; }

    /// <inheritdoc />
    public IParameterResults? ParameterResults { get; set; }

    /// <inheritdoc />
    public uint Progress { get; set; }

    /// <inheritdoc />
    public bool? Cancelled { get; set; }

    /// <inheritdoc />
    public ApciPlusWrapperException? Error { get; set; }
}

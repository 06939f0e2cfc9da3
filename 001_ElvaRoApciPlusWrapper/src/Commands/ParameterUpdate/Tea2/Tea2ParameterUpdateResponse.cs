/*
 * Plain data carrier for one Tea2 update response: the update results, progress, a nullable
 * cancellation flag and an optional wrapper exception.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;

public class Tea2ParameterUpdateResponse : ITea2ParameterUpdateResponse
{
    /// <inheritdoc />
    public IParameterUpdateResults? ParameterUpdateResults { get; set; }

    /// <inheritdoc />
    public uint Progress { get; set; }

    /// <inheritdoc />
    public bool? Cancelled { get; set; }

    /// <inheritdoc />
    public ApciPlusWrapperException? Error { get; set; }
}

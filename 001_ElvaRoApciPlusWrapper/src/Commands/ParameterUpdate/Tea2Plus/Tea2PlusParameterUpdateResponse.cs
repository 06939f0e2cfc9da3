/*
 * Plain data carrier for one Tea2Plus update response: the update results, progress, a nullable
 * cancellation flag and an optional wrapper exception.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;

public class Tea2PlusParameterUpdateResponse : ITea2PlusParameterUpdateResponse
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

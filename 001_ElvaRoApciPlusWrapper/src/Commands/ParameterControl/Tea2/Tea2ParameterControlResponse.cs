using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;

/// <summary>
/// Response of a Tea2 parameter control request; ParameterControlResults holds the results of the run.
/// </summary>
public class Tea2ParameterControlResponse : ITea2ParameterControlResponse
{
    /// <inheritdoc />
    public IParameterControlResults? ParameterControlResults { get; set; }

    /// <inheritdoc />
    public uint Progress { get; set; }

    /// <inheritdoc />
    public bool? Cancelled { get; set; }

    /// <inheritdoc />
    public ApciPlusWrapperException? Error { get; set; }
}

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2;

/// <summary>
/// ParameterControlResults has only a getter and no initializer, so it stays null in this class.
/// </summary>
public class Tea2ParameterControlResponse : ITea2ParameterControlResponse
{
    /// <inheritdoc />
    public IParameterControlResults? ParameterControlResults { get; }

    /// <inheritdoc />
    public uint Progress { get; set; }

    /// <inheritdoc />
    public bool? Cancelled { get; set; }

    /// <inheritdoc />
    public ApciPlusWrapperException? Error { get; set; }
}

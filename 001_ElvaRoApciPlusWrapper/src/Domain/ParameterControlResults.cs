/*
 * Collects parameter control results alongside a separate list of parameter exceptions.
 */
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterControlResults : IParameterControlResults
{
    public IReadOnlyList<IParameterControlResult> Results { get; set; }

    public IReadOnlyList<ParameterException> Errors { get; set; }
}

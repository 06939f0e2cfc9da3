/*
 * Parameter control results and their errors in two separate lists, so one call can report both.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterControlResults
    {
        IReadOnlyList<IParameterControlResult> Results { get; }

        IReadOnlyList<ParameterException> Errors { get; }
    }
}

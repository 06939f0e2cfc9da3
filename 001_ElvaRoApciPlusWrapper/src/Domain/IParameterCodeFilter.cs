/*
 * A Tea2Plus parameter filter that lists parameter codes.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterCodeFilter : ITea2PlusParameterFilter
    {
        IReadOnlyList<string> ParameterCodes { get; }
    }
}

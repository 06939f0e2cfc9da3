/*
 * A Tea2Plus parameter filter that lists the access modes to match.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterAccessModeFilter : ITea2PlusParameterFilter
    {
        IReadOnlyList<AccessModeType> ParameterAccessModes { get; }
    }
}

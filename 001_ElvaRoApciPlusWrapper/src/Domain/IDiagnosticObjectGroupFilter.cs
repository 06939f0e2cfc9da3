/*
 * A Tea2Plus parameter filter that holds one list of groups to include and one of groups to
 * exclude.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDiagnosticObjectGroupFilter : ITea2PlusParameterFilter
    {
        IReadOnlyList<IDiagnosticObjectGroup> Inclusive { get; }
        IReadOnlyList<IDiagnosticObjectGroup> Exclusive { get; }
    }
}

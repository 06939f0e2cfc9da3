/*
 * Holds two lists of groups, Inclusive and Exclusive, with no rule between them enforced here.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DiagnosticObjectGroupFilter : IDiagnosticObjectGroupFilter
    {
        public IReadOnlyList<IDiagnosticObjectGroup> Inclusive { get; set; }
        public IReadOnlyList<IDiagnosticObjectGroup> Exclusive { get; set; }
    }
}

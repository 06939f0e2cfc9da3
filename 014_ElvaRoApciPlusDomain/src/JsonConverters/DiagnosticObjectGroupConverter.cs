/*
 * Pairs IDiagnosticObjectGroup with DiagnosticObjectGroup as the concrete type for
 * JsonConverterBase.
 */
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class DiagnosticObjectGroupConverter : JsonConverterBase<IDiagnosticObjectGroup, DiagnosticObjectGroup> { }
}

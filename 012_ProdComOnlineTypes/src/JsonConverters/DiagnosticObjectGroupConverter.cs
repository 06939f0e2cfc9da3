/*
 * Binds the shared converter base to IDiagnosticObjectGroup, with DiagnosticObjectGroup as its
 * concrete type.
 */
using ProdComOnline.Types.Domain.Parameter;

namespace ProdComOnline.Types.JsonConverters;

public class DiagnosticObjectGroupConverter : JsonConverterBase<IDiagnosticObjectGroup, DiagnosticObjectGroup>
{
}

/*
 * Describes a diagnostic object group by its id and type strings.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IDiagnosticObjectGroup
{
    string Id { get; }

    string Type { get; }
}

/*
 * Gathers a parameter's metadata. The policy may be null, unlike the non-null flags of the
 * definition, and the diagnostic object groups are keyed by string.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlus.Domain.DataDefinitions;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IParameterMetadata
{
    string ParameterCode { get; }

    PolicyFlags? Policy { get; }

    IParameterPresentation Presentation { get; }

    IParameterDefinition Definition { get; }

    IReadOnlyDictionary<string, IDiagnosticObjectGroup> DiagnosticObjectGroups { get; }
}

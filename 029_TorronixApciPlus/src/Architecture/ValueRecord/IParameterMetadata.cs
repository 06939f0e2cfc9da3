/*
 * Bundles a parameter's policy, presentation, definition and diagnostic object groups into one
 * metadata entry.
 */
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IParameterMetadata
    {
        ParameterPolicy Policy { get; }

        ParameterPresentation Presentation { get; }

        IParameterDefinition Definition { get; }

        DiagnosticObjectGroupCollection DiagnosticObjectGroups { get; }
    }
}

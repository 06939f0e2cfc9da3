using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlus.ValueRecord
{
    /// <summary>
    /// Parameter metadata mapped from the data source models; the definition's value record is
    /// converted from the data definition and set after mapping.
    /// </summary>
    public class ParameterMetadata(ParameterPolicy policy, ParameterPresentation presentation, IParameterDefinition definition, DiagnosticObjectGroupCollection diagnosticObjectGroups) : IParameterMetadata
    {
        public ParameterPolicy Policy { get; } = policy;

        public ParameterPresentation Presentation { get; } = presentation;

        public IParameterDefinition Definition { get; } = definition;

        public DiagnosticObjectGroupCollection DiagnosticObjectGroups { get; } = diagnosticObjectGroups;

        public void SetDefinitionValueRecord(IValueRecord valueRecord)
        {
            ((Tea2PlusParameterDefinition)Definition).ValueRecord = valueRecord;
        }
    }
}

/*
 * Bundles a parameter's definition with its presentation, policy and diagnostic object groups, all
 * set once in the constructor; the definition is kept as the concrete Tea2PlusParameterDefinition
 * but handed out only as IParameterDefinition.
 */
namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    using Architecture.ValueRecord;

    internal class Tea2PlusParameterMetadata : IParameterMetadata
    {
        public Tea2PlusParameterMetadata(Tea2PlusParameterDefinition definition, ParameterPresentation presentation, ParameterPolicy policy, DiagnosticObjectGroupCollection groups)
        {
            this.definition = definition;
            this.Presentation = presentation;
            this.Policy = policy;
            this.DiagnosticObjectGroups = groups;
        }

        public ParameterPolicy Policy { get; private set; }

        public ParameterPresentation Presentation { get; private set; }

        public IParameterDefinition Definition
        {
            get { return this.definition; }
        }
        
        public DiagnosticObjectGroupCollection DiagnosticObjectGroups { get; private set; }

        private Tea2PlusParameterDefinition definition;
    }
}

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains TEA2Plus ECU parameter metadata.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusParameterMetadata : ITea2PlusParameterMetadata
    {
        /// <inheritdoc />
        public IParameterPolicy Policy { get; set; }

        /// <inheritdoc />
        public IParameterPresentation Presentation { get; set; }

        /// <inheritdoc />
        public IParameterDefinition Definition { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IDiagnosticObjectGroup> DiagnosticObjectGroups { get; set; }
    }
}

/*
 * Holds a TEA2Plus ECU parameter: its typed identifier, value record, access mode, policy,
 * presentation and audience flags, texts and source nodes, plus an internal reference to the
 * library entity it came from. Callers that see it as IParameter get the identifier through an
 * explicit member, and its value is replaced through SetValue.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2Plus ECU parameter.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusParameter : ITea2PlusParameter
    {
        /// <summary>
        /// Internal, so only this assembly reaches the library entity; nothing in this class reads
        /// or updates it.
        /// </summary>
        internal Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter Wrapped { get; set; }

        /// <summary>
        /// Returns the typed Id, so the IParameter and ITea2PlusParameter views share one
        /// identifier.
        /// </summary>
        IParameterId IParameter.Id => Id;

        /// <inheritdoc />
        public PolicyFlags PolicyFlags { get; set; }

        /// <inheritdoc />
        public bool IsControllable { get; set; }

        /// <inheritdoc />
        public bool IsResetToDefaultSupported { get; set; }

        /// <inheritdoc />
        public bool IsComplex { get; set; }

        /// <inheritdoc />
        public AudienceFlags Audiences { get; set; }

        /// <inheritdoc />
        public PresentationFlags PresentationFlags { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IDiagnosticObjectGroup> DiagnosticObjectGroups { get; set; }

        /// <inheritdoc />
        public IParameterBinding ParameterBinding { get; set; }

        /// <inheritdoc />
        public ITea2PlusParameterId Id { get; set; }

        /// <inheritdoc />
        public IValueRecord Value { get; set; }

        /// <inheritdoc />
        public AccessModeType AccessMode { get; set; }

        /// <inheritdoc />
        public IPrimitiveValue PrimitiveValue { get; set; }

        /// <inheritdoc />
        public bool HasDefinition { get; set; }

        /// <inheritdoc />
        public bool Changed { get; set; }

        /// <inheritdoc />
        public string Caption { get; set; }

        /// <inheritdoc />
        public string Description { get; set; }

        /// <inheritdoc />
        public bool AreTextsTranslated { get; set; }

        /// <inheritdoc />
        public bool GuiVisible { get; set; }

        /// <inheritdoc />
        public string DisplayCondition { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<INodeId> SourceNodes { get; set; }

        /// <inheritdoc />
        public void SetValue(IValueRecord valueRecord)
        {
            // Only replaces Value; Changed, PrimitiveValue and Wrapped keep their old contents, so
            // callers set those themselves if needed.
            Value = valueRecord;
        }
    }
}

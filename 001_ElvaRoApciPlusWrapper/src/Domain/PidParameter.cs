using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Defines a ECU parameter identified by a PID (Parameter Identification Number).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PidParameter : IPidParameter
    {
        /// <inheritdoc />
        public IParameterBinding ParameterBinding { get; set; }

        /// <inheritdoc />
        public IParameterId Id { get; set; }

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

        /// <summary>
        /// Gets or sets the wrapped instance.
        /// </summary>
        public Torronix.ApciPlus.Tea2.PidParameter Wrapped { get; set; }

        /// <inheritdoc />
        Torronix.ApciPlus.Tea2.Tea2Parameter ITea2Parameter.Wrapped
        {
            // The explicit interface member exposes the typed wrapped PID parameter as its base
            // TEA2 parameter type, so callers holding only the interface still reach the same
            // wrapped instance.
            get => Wrapped;
        }

        /// <inheritdoc />
        public void SetValue(IValueRecord valueRecord)
        {
            // Only the value record is replaced; Changed is not set here, so callers that track
            // modifications must set it themselves.
            Value = valueRecord;
        }
    }
}

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;


namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Defines a ECU parameter identified by a PPID (Private Parameter Identification Number).
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PpidParameter : IPpidParameter
    {
        /// <inheritdoc />
        public bool IsScalarWithUnknownSize { get; set; }

        /// <inheritdoc />
        public bool IsArrayWithUnknownSize { get; set; }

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
        public Torronix.ApciPlus.Tea2.PpidParameter Wrapped { get; set; }

        /// <inheritdoc />
        Torronix.ApciPlus.Tea2.Tea2Parameter ITea2Parameter.Wrapped
        {
            // The explicit interface member returns the wrapped PPID parameter as its base TEA2
            // parameter type, so code working through the interface sees the same instance as the
            // typed property.
            get => Wrapped;
        }

        /// <inheritdoc />
        public void SetValue(IValueRecord valueRecord)
        {
            // This replaces only the value record and leaves Changed untouched, so marking the
            // parameter as modified is up to the caller.
            Value = valueRecord;
        }
    }
}

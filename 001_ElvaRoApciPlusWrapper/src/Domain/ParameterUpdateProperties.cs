using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Indicates the parameter update properties.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ParameterUpdateProperties : IParameterUpdateProperties
    {
        /// <inheritdoc />
        public ParameterUpdateResultLevel ResultLevel { get; set; }

        /// <inheritdoc />
        public bool AbortOnNodeError { get; set; }

        /// <inheritdoc />
        public bool AbortNodeOnFirstFailure { get; set; }
    }
}

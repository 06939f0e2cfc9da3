using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains properties for a TEA2 fault.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2FaultProperties : ITea2FaultProperties
    {
        /// <inheritdoc />
        public Tea2FaultProperty Flags { get; set; }
    }
}

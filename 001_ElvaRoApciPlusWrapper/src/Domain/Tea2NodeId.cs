using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2 ECU node identifier.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2NodeId : ITea2NodeId
    {
        /// <inheritdoc />
        public byte Mid { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // For example, a Mid of 128 formats as "MID128"; the number is decimal with no
            // padding.
            return $"MID{Mid}";
        }
    }
}

using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2Plus ECU node identifier.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusNodeId : ITea2PlusNodeId
    {
        /// <inheritdoc />
        public ushort PhysicalAddress { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            // For example, a physical address of 1234 formats as "PA:1234", in decimal with no hex
            // prefix or padding.
            return $"PA:{PhysicalAddress}";
        }
    }
}

using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <inheritdoc cref="ITea2PlusFaultId" />
    [ExcludeFromCodeCoverage]
    public class Tea2PlusFaultId : ITea2PlusFaultId
    {
        /// <inheritdoc />
        public ITea2PlusNodeId NodeId { get; set; }

        /// <inheritdoc />
        public IDtc Dtc { get; set; }
    }
}

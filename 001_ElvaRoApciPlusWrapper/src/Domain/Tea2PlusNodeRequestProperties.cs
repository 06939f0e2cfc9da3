using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2Plus ECU request properties.
    /// </summary>
    /// <seealso cref="ProdCom.ApciPlusWrapper.Domain.ITea2PlusNodeRequestProperties" />
    [ExcludeFromCodeCoverage]
    public class Tea2PlusNodeRequestProperties : ITea2PlusNodeRequestProperties
    {
        /// <inheritdoc />
        public Tea2PlusNodeProperties Flags { get; set; }
    }
}

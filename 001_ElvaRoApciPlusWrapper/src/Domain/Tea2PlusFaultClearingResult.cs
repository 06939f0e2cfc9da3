using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains TEA2Plus fault clearing result.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusFaultClearingResult : FaultClearingResult, ITea2PlusFaultClearingResult
    {
        /// <inheritdoc />
        public ApciPlusWrapperException NegativeResponses { get; set; }
    }
}

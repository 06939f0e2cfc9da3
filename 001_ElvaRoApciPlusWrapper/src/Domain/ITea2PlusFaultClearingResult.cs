using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Result of clearing faults on one node.
    /// </summary>
    public interface ITea2PlusFaultClearingResult : IFaultClearingResult
    {
        /// <summary>
        /// When this or 'Exception' has a <see cref="ApciPlusWrapperException">response</see>, otherwise NULL.
        /// </summary>
        ApciPlusWrapperException NegativeResponses { get; }
    }
}

using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    /// <summary>
    /// Response for a node reset, carrying only progress, cancellation state and any error, since a
    /// reset returns no data.
    /// </summary>
    public class Tea2PlusResetNodeResponse : ITea2PlusResetNodeResponse
    {
        /// <summary>
        ///     Gets and sets the progress of the operation in a 0 - 100 %
        ///     interval.
        /// </summary>
        public uint Progress { get; set; }

        /// <summary>
        ///     Gets and sets whether the operation was cancelled. A value of
        ///     <c>null</c> indicates that the operation has not been started yet.
        /// </summary>
        public bool? Cancelled { get; set; }

        /// <summary>
        ///     Gets and sets the error that may have occurred during the
        ///     operation.
        /// </summary>
        public ApciPlusWrapperException Error { get; set; }
    }
}

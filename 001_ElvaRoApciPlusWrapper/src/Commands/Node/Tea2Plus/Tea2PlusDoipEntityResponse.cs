using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.Node.Tea2Plus
{
    /// <summary>
    /// Response for DoIP entity discovery, carrying the entities found together with progress,
    /// cancellation state and any error.
    /// </summary>
    public class Tea2PlusDoipEntityResponse : ITea2PlusDoipEntityResponse
    {
        /// <summary>
        ///     Gets and sets a collection containing the DoIP entities found.
        /// </summary>
        public IReadOnlyList<IDoipEntity> DoipEntities { get; set; }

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

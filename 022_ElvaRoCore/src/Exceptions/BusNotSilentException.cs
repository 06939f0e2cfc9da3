using System;
using System.Collections.Generic;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Bus not silent exception.
    /// </summary>
    [ErrorCode(30041)]
    [Serializable]
    public class BusNotSilentException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="BusNotSilentException" /> class.
        /// </summary>
        public BusNotSilentException()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BusNotSilentException" /> class.
        /// </summary>
        /// <param name="nodeIds">Node ids.</param>
        public BusNotSilentException(IEnumerable<INodeId> nodeIds)
            : this("Nodes making noise: " + string.Join(",", nodeIds))
        {
            // nodeIds is enumerated twice, once for the message and once here; a one-shot sequence
            // would give an empty list here. Ids are joined with commas and no spaces, e.g. "3,7".
            Data["NodeIds"] = string.Join(",", nodeIds);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BusNotSilentException" /> class.
        /// </summary>
        /// <param name="message">Exception message.</param>
        public BusNotSilentException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BusNotSilentException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public BusNotSilentException(Exception innerException)
            : base(innerException)
        {
        }
    }
}

using System;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when a requested parameter is not known (no metadata) for the node.
    /// </summary>
    [ErrorCode(30004)]
    [Serializable]
    public class MissingParameterException : ProdComException
    {
        public MissingParameterException(string message)
            : base(message)
        {
        }

        /// <param name="parameterId">The missing parameter.</param>
        public MissingParameterException(IParameterId parameterId)
            : base($"Parameter '{parameterId}' is missing.")
        {
            ParameterId = parameterId;
        }

        /// <summary>
        ///     Gets the id of the missing parameter; null when only a message was given.
        /// </summary>
        public IParameterId? ParameterId { get; }
    }
}

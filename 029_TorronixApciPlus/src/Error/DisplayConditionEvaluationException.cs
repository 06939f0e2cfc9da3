using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A parameter's display condition could not be evaluated.
    /// </summary>
    public class DisplayConditionEvaluationException : Exception
    {
        /// <summary>
        /// The message is taken from the caller as is; RelatedParameters keeps the parameters
        /// involved.
        /// </summary>
        internal DisplayConditionEvaluationException(RelatedParameterCollection relatedParameters, string message, Exception innerException)
            : base(message, innerException)
        {
            RelatedParameters = relatedParameters;
        }

        public RelatedParameterCollection RelatedParameters { get; private set; }
    }
}

using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The endorsement key or its signature could not be checked.
    /// </summary>
    public class EndorsementKeyValidationException : Exception
    {
        internal EndorsementKeyValidationException(Exception innerException)
            : base(string.Format("Endorsement key validation failed: {0}", innerException?.Message), innerException)
        {
        }
    }
}

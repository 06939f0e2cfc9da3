/*
 * Defines an abstract base for filter errors and a sealed subtype raised when a filter does not
 * apply. The base only forwards a message and an inner exception to Exception.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Error
{
    public abstract class FilterException : Exception
    {
        protected FilterException(String message, Exception innerException) : base(message, innerException)
        {
        }

        protected FilterException()
        {
        }

        protected FilterException(String message)
            : base(message)
        {
        }
    }

    public sealed class FilterNotSupportedException : FilterException
    {
        /// <summary>
        /// The message uses the filter's runtime type name, so a null filter throws during
        /// construction. The other two constructors leave Filter null.
        /// </summary>
        internal FilterNotSupportedException(IFilter filter)
            : base(String.Format("The filter {0} is not applicable.", filter.GetType().Name))
        {
            Filter = filter;
        }

        public IFilter Filter { get; internal set; }

        internal FilterNotSupportedException(String message)
            : base(message)
        {
        }

        internal FilterNotSupportedException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

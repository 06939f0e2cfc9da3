using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A missing configuration exception.
    /// </summary>
    public class Tea2PlusContextNotInitializedException : InvalidOperationException
    {
        /// <summary>
        /// {0} is replaced by the service name passed to the constructor.
        /// </summary>
        private const string DefaultMessage = "{0} has not been set. Call Torronix.ApciPlus.Tea2Plus.Tea2PlusBootstrapper.Initialize(IServiceProvider) to initialize.";

        /// <summary>
        /// Constructs an exception with a specified message.
        /// </summary>
        /// <param name="service">The name of the service that was not available.</param>
        public Tea2PlusContextNotInitializedException(string service)
            : base(string.Format(DefaultMessage, service))
        {
        }
    }
}

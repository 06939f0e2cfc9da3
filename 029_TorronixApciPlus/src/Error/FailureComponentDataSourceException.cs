using System;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The failure component of a fault could not be looked up.
    /// </summary>
    public class FailureComponentDataSourceException : Exception
    {
        /// <summary>
        /// Only the data source's type name enters the message, empty when it is null; e.g.
        /// identifier 42 prints as 0x002A.
        /// </summary>
        internal FailureComponentDataSourceException(IFailureComponentDataSource dataSource, Tea2PlusNode node, ushort failureComponentIdentifier)
            : base(string.Format("Data source {0} has no failure component 0x{1:X4} for node {2}.", dataSource?.GetType().Name, failureComponentIdentifier, node))
        {
            FailureComponentIdentifier = failureComponentIdentifier;
        }

        public ushort FailureComponentIdentifier { get; private set; }
    }
}

using System;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The adapter has no DoIP support.
    /// </summary>
    public class DoipNotSupportedByAdapterException : Exception
    {
        /// <summary>
        /// The adapter is named in the message through its ToString and kept in Adapter.
        /// </summary>
        internal DoipNotSupportedByAdapterException(IAdapter adapter)
            : base(string.Format("Adapter {0} does not support DoIP.", adapter))
        {
            Adapter = adapter;
        }

        public IAdapter Adapter { get; private set; }
    }
}

using System;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The failure type of a fault could not be looked up.
    /// </summary>
    public class DtcDataSourceException : Exception
    {
        internal DtcDataSourceException(IDtcDataSource dataSource, Tea2PlusNode node, byte failureTypeByte)
            : base(string.Format("Data source {0} has no failure type 0x{1:X2} for node {2}.", dataSource?.GetType().Name, failureTypeByte, node))
        {
            FailureTypeByte = failureTypeByte;
        }

        public byte FailureTypeByte { get; private set; }
    }
}

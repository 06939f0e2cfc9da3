using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A data source that the request needs has not been given.
    /// </summary>
    public class DataSourceMissingException : Exception
    {
        internal DataSourceMissingException(Type dataSourceType)
            : base(string.Format("No data source of type {0} has been registered.", dataSourceType?.Name))
        {
            DataSourceType = dataSourceType;
        }

        public Type DataSourceType { get; private set; }
    }
}

using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A call to a data source threw; the data source's exception is the inner exception.
    /// </summary>
    public class DataSourceQueryException : Exception
    {
        internal DataSourceQueryException(object dataSource, string dataSourceInterface, string method, Exception innerException)
            : base(string.Format("Query {0}.{1} on data source {2} failed: {3}", dataSourceInterface, method, dataSource?.GetType().Name, innerException?.Message), innerException)
        {
            DataSource = dataSource;
            DataSourceInterface = dataSourceInterface;
            Method = method;
        }

        public object DataSource { get; private set; }

        public string DataSourceInterface { get; private set; }

        public string Method { get; private set; }
    }
}

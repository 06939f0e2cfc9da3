/*
 * Reports a data source problem during a parameter operation. The source and operation are
 * formatted into the message and kept as properties.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Error
{
    public class ParameterDataSourceException : Exception
    {
        /// <summary>
        /// The cast selects the inner-exception overload. A bare null would match both the string
        /// and the Exception overloads and would not compile.
        /// </summary>
        public ParameterDataSourceException(IDataSource dataSource, ParameterOperation operation) : this(dataSource, operation, (Exception)null)
        {

        }

        /// <summary>
        /// Appends the caller's text after a colon, for example "Parameter data source problem
        /// [Source=S, Operation=O]: timeout".
        /// </summary>
        public ParameterDataSourceException(IDataSource dataSource, ParameterOperation operation, string message) : base(string.Format("{0}: {1}", FormatMessage(dataSource,operation),message))
        {
            DataSource = dataSource;
            ParameterOperation = operation;
        }

        public ParameterDataSourceException(IDataSource dataSource, ParameterOperation operation, Exception innerException) : base(FormatMessage(dataSource, operation), innerException)
        {
            DataSource = dataSource;
            ParameterOperation = operation;
        }

        public IDataSource DataSource { get; private set; }

        public ParameterOperation ParameterOperation { get; private set; }

        private static string FormatMessage(IDataSource dataSource, ParameterOperation operation)
        {
            return string.Format("Parameter data source problem [Source={0}, Operation={1}]", dataSource, operation);
        }
    }
}

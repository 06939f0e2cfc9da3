using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Signals that list fault operation is not allowed when monitor parameters operation is in progress.
    /// </summary>
    [ErrorCode(30073)]
    [Serializable]
    public class ListFaultsNotAllowedWhileMonitoringParametersException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ListFaultsNotAllowedWhileMonitoringParametersException" /> class.
        /// </summary>
        public ListFaultsNotAllowedWhileMonitoringParametersException()
            : base("ListFaults is NOT allowed while MonitorParameters is in progress.")
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListFaultsNotAllowedWhileMonitoringParametersException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ListFaultsNotAllowedWhileMonitoringParametersException(string message)
            : base(message)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListFaultsNotAllowedWhileMonitoringParametersException" /> class.
        /// </summary>
        /// <param name="innerException">Inner exception.</param>
        public ListFaultsNotAllowedWhileMonitoringParametersException(Exception innerException)
            : base(innerException)
        {
        }
    }
}

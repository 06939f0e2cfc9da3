/*
 * Reports a connection status together with progress and an optional error.
 */
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results
{
    public class MonitorConnectionResult : IMonitorConnectionResult
    {
        /// <summary>
        /// Leaves ConnectionStatus at its default unless an object initializer sets it, which the
        /// init accessor allows.
        /// </summary>
        public MonitorConnectionResult()
        {
        }

        public MonitorConnectionResult(ConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }

        public ConnectionStatus ConnectionStatus { get; init; }

        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }
    }
}

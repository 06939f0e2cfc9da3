/*
 * Message carrying one ConnectionStatus, set at construction and read-only afterwards. It has the
 * same shape as BusMonitorConnectionStatusReportMessage, so only the type tells the two apart.
 */
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection
{
    internal class BusMonitorConnectionStatusChangedMessage : MessageBase
    {
        public ConnectionStatus ConnectionStatus { get; }

        public BusMonitorConnectionStatusChangedMessage(ConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }
    }
}

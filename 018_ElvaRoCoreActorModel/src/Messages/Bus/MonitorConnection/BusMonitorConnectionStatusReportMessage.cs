/*
 * Message carrying one ConnectionStatus, set at construction and read-only afterwards. It has the
 * same shape as BusMonitorConnectionStatusChangedMessage, so only the type tells the two apart.
 */
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.ActorModel.Messages.Bus.MonitorConnection
{
    internal class BusMonitorConnectionStatusReportMessage : MessageBase
    {
        public ConnectionStatus ConnectionStatus { get; }

        public BusMonitorConnectionStatusReportMessage(ConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }
    }
}

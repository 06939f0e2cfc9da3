/*
 * Carries a connection-monitoring request with no data; only its type matters.
 */
namespace ElvaRo.Core.Interfaces.Commands
{
    public class MonitorConnectionCommand : IMonitorConnectionCommand
    {
        public MonitorConnectionCommand()
        {
        }
    }
}

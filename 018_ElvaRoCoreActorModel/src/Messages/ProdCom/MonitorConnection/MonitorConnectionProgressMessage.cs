using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.Interfaces.Results;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;

/// <summary>
///     Represents the progress message that forwards the result of monitoring a connection.
/// </summary>
/// <param name="value">
///     The value of type <see cref="IMonitorConnectionResult" /> representing the result of monitoring
///     the connection, such as the current state or transport details for the product and chassis.
/// </param>
internal class MonitorConnectionProgressMessage(IMonitorConnectionResult value) : ProgressMessageBase<IMonitorConnectionResult>(EmptyProgress.Instance, value)
{
}

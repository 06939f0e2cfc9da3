namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;

/// <summary>
///     Represents the actor model message that disconnects an existing UDS connection that is used for verifying the DSR
///     connection with the PLC.
/// </summary>
internal class ProdComMonitorConnectionDisconnectMessage : MessageBase
{
}

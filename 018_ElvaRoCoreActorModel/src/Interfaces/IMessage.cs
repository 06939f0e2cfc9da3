namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Marker of the messages that the actors exchange.
/// </summary>
internal interface IMessage
{
}

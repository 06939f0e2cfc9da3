namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Marker of the actors that the actor system creates through its dependency resolver.
/// </summary>
internal interface IActor
{
}

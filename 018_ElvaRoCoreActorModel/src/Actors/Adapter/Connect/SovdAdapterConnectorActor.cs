namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

/// <summary>
/// SOVD adapter connector actor.
/// </summary>
internal class SovdAdapterConnectorActor : AdapterConnectorActorBase
{
    /// <summary>
    /// Enters NotConnected in PreStart, once the actor starts.
    /// </summary>
    protected override void PreStart()
    {
        Become(NotConnected);
    }
}

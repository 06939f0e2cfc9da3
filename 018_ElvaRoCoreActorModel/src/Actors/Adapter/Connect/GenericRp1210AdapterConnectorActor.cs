
/*
 * Connector for generic RP1210 adapters, starting in the NotConnected state.
 */
namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

internal class GenericRp1210AdapterConnectorActor : AdapterConnectorActorBase
{
    public GenericRp1210AdapterConnectorActor()
    {
        Become(NotConnected);
    }
}

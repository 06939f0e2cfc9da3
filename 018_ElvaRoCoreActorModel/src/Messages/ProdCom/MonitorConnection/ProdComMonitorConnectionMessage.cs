using Akka.Actor;
using ElvaRo.Core.Interfaces.Results;
using System.Collections.Immutable;

namespace ElvaRo.Core.ActorModel.Messages.ProdCom.MonitorConnection;

/// <summary>
///     Represents the actor model message that starts monitoring the connection.
/// </summary>
/// <param name="adapterList">A list of adapters that should receive the information</param>
/// <param name="observerList">A list of pipelines that should receive the infomation</param>
internal class ProdComMonitorConnectionMessage(IImmutableList<IActorRef> adapterList, IImmutableList<IObserver<IMonitorConnectionResult>>? observerList = null) : MessageBase
{
    /// <summary>
    ///     Gets the list of target actors.
    /// </summary>
    public IImmutableList<IActorRef> AdapterList { get; } = adapterList;

    /// <summary>
    ///     Gets the list of observers.
    /// </summary>
    public IImmutableList<IObserver<IMonitorConnectionResult>>? ObservableList { get; } = observerList;
}

using System;
using System.Threading.Tasks;
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages.Bus.MonitorParameters;

namespace ElvaRo.Core.ActorModel.Actors.Bus.MonitorParameters;

internal partial class SovdBusParameterMonitorChildActor
{
    /// <summary>
    /// Subscribes one parameter of one node cyclically and forwards every reported value to the
    /// requester as progress, until the request's token is cancelled or the event stream ends.
    /// </summary>
    private async Task MonitorSingleParameterAsync(SovdBusMonitorParameterChildMessage message,
        string nodeId, string parameterId, SingleProgress singleProgress)
    {
        var subscription = await sovdService.CreateCyclicSubscriptionAsync(message.Connection, nodeId, parameterId,
            message.MonitoringInterval).ConfigureAwait(false);
        logService.Info($"Monitoring {nodeId}/{parameterId} via {subscription.EventSourceUrl}");

        try
        {
            await foreach (var result in sovdService.MonitorParametersAsync(message.Connection,
                               subscription.EventSourceUrl, message.CancellationToken).ConfigureAwait(false))
            {
                message.ReplyTo.Tell(new BusMonitorParametersProgressMessage(singleProgress, result));
            }
        }
        catch (OperationCanceledException) when (message.CancellationToken.IsCancellationRequested)
        {
            // A cancelled monitoring ends the watch; it is no error.
        }
    }
}

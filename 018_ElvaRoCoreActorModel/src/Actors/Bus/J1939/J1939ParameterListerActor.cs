/*
 * Turns a list-parameters request into J1939 PGN requests and streams the converted parameter
 * values back to the requester. The actor starts idle. A J1939ListParametersMessage stores the
 * reply target and the coordinator, tells the connection, sends one batch of PGN requests and
 * switches to busy. While busy, each PGN response is matched to a pending PGN, converted into
 * parameter results and forwarded once per parameter id. A completed message ends the run and
 * returns the actor to idle.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListParameters;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.J1939.Metadata;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

/// <summary>
///     Actor encapsulating the logic to request parameter from an SD over J1939
/// </summary>
internal class J1939ParameterListerActor : ProdComActorBase
{
    private readonly ILogService log;

    private readonly IJ1939ParameterConverter parameterConverter;

    private Akka.Actor.IActorRef messengerCoordinatorActor;

    private Akka.Actor.IActorRef replyTo;

    /// <summary>
    /// PGNs still waiting for a response, one entry per filter. It is refilled for each request and
    /// shrinks as responses are matched.
    /// </summary>
    private IList<IPgn> listParameterInputs;
    /// <summary>
    /// Parameter ids already forwarded to replyTo. Results whose id is here are dropped, so each id
    /// is reported at most once. The set is created once in the constructor and kept across
    /// requests.
    /// </summary>
    private readonly HashSet<IParameterId> sentParameters;

    public J1939ParameterListerActor(ILogService log, IJ1939ParameterConverter parameterConverter)
    {
        ArgumentNullException.ThrowIfNull(log, nameof(log));
        ArgumentNullException.ThrowIfNull(parameterConverter, nameof(parameterConverter));

        this.log = log;
        this.parameterConverter = parameterConverter;
        this.sentParameters = new HashSet<IParameterId>();

        // Sets the starting behaviour, which handles J1939ListParametersMessage.
        Become(Idle);
    }

    private void Idle()
    {
        this.Receive<J1939ListParametersMessage>(this.OnListParameters);
    }

    /// <summary>
    /// The readout error handler reports the error but keeps the actor busy. Only a completed
    /// message returns it to idle.
    /// </summary>
    private void Busy()
    {
        this.Receive<J1939PgnResponseProgressMessage>(this.OnPgnResponseProgress);
        this.Receive<J1939PgnCompletedMessage>(this.OnPgnCompleted);
        this.Receive<J1939PgnReadoutErroredMessage>(this.OnPgnReadoutErrored);
    }

    #region Helpers

    private IReadOnlyList<IListParametersResult> ProcessReceivedMessage(J1939PgnResponseProgressMessage message)
    {
        // Matches the response to the first pending PGN with the same number. Progress.Value is
        // read, so the message must carry a progress value.
        var parameter = this.listParameterInputs.FirstOrDefault(p => p.Number == message.Pgn);

        var result = new ListParametersResult
        {
            Parameter = new Parameter { Id = parameter },
            Progress = message.Progress.Value
        };

        // To convert all the parameter of given PGN
        var values = this.parameterConverter.GetParameterValues(result, message.Response, parameter);

        // Removes only the one matched entry, so a PGN requested twice still has an entry for its
        // second response.
        this.listParameterInputs.Remove(parameter);

        return values;
    }

    #endregion

    #region Processing

    private static readonly TimeSpan DefaultDetectionTimeMs = TimeSpan.FromMilliseconds(2200);

    private void OnListParameters(J1939ListParametersMessage message)
    {
        this.replyTo = message.ReplyTo;
        this.messengerCoordinatorActor = message.MessengerCoordinatorActor;

        // Told before the request. Akka keeps message order between one sender and one receiver,
        // so the coordinator gets the connection first.
        this.messengerCoordinatorActor.Tell(new J1939ConnectionMessage(message.Connection, this.Self));

        this.listParameterInputs = [];

        Become(Busy);

        var parameters = new List<J1939PgnMessage>();
        foreach (var parameterInput in message.ListParameterInputs)
        {
            foreach (var parameterFilter in parameterInput.ParameterFilters)
            {
                // Each filter must be an IParameterIdFilter whose id is an IPgn, and a set NodeId
                // must be an IJ1939NodeId; otherwise the cast throws.
                var parameterId = (IPgn)((IParameterIdFilter)parameterFilter).ParameterId;
                // With no node id, the request is broadcast to the global address and collects
                // every answer. With a node id, it targets that node's source address and stops
                // after the first response.
                var nodeAddress = parameterInput.NodeId is null
                    ? J1939Definitions.DaGlobalAddress
                    : ((IJ1939NodeId)parameterInput.NodeId).SourceAddress;

                this.listParameterInputs.Add(parameterId);
                parameters.Add(new J1939PgnMessage(nodeAddress, (int)parameterId.Number, 6, DefaultDetectionTimeMs,
                    shouldAcknowledge: false, shouldStopAfterFirstResponse: parameterInput.NodeId != null));
            }
        }

        var request = new J1939PgnRequestMessage(parameters, this.Self);

        this.messengerCoordinatorActor.Tell(request);
    }

    private void OnPgnResponseProgress(J1939PgnResponseProgressMessage message)
    {
        try
        {
            // A conversion error ends the loop. Results told before it stay sent, and the failure
            // is reported as one ErroredMessage for that progress.
            foreach (var listParametersResult in this.ProcessReceivedMessage(message)
                .Where(p => !this.sentParameters.Contains(p.Parameter.Id)))
            {
                var response = new J1939ListParametersProgressMessage(message.Progress, listParametersResult);
                this.sentParameters.Add(listParametersResult.Parameter.Id);

                this.replyTo.Tell(response);
            }
        }
        catch (Exception e)
        {
            this.log.Error($"Failed to convert J1939 Parameter value: {e}");
            var error = new ErroredMessage(new ConvertParameterValueException(e), message.Progress);
            this.replyTo.Tell(error);
        }
    }

    private void OnPgnCompleted(J1939PgnCompletedMessage message)
    {
        var response = new J1939ListParametersCompletedMessage(message.Progress);
        this.replyTo.Tell(response);

        // Only here does the actor go back to idle and accept a new list request.
        Become(Idle);
    }

    private void OnPgnReadoutErrored(J1939PgnReadoutErroredMessage message)
    {
        var response = new ErroredMessage(message.Exception, message.Progress);
        this.replyTo.Tell(response);
    }

    #endregion
}

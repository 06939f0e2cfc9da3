/*
 * Reads one parameter (pid 44, MID 140) over an APCI+ connection on request and reports the bus
 * warning lamps back to the requester. The actor starts Idle, and a BusListLampsMessage sends an
 * initial progress message, builds a Tea2ParameterRequest and subscribes to the resulting
 * observable. It then switches to Busy, where only cancellation is served. Each response adds at
 * most one Lamps per MID to a local dictionary. On completion the collected lamps are merged by
 * GroupLamps into one result, which goes to both the requester and the parent.
 */
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.ListLamps;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using System.Diagnostics.CodeAnalysis;
using Akka.Actor;
using ParameterProperty = ElvaRo.ApciPlusWrapper.Domain.ParameterProperty;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListLamps;

internal class J1587BusLampsListerActor : ProdComActorBase
{
    /// <summary>
    /// Shared static instance returned by GroupLamps whenever there is nothing to merge, so every
    /// empty result is the same object.
    /// </summary>
    private static readonly Lamps defaultLamps = new();

    private readonly ILogService logService;
    private readonly ISerializer serializer;
    private readonly IApciPlusService apciPlusService;
    private readonly IDataSourceFactory dataSourceFactory;
    private readonly IMapperService mapperService;

    /// <summary>
    /// Used both in the PidFilter of the request and in the timeout check in the error callback,
    /// which compares against the text "PID 44".
    /// </summary>
    private const ushort pid = 44;
    private readonly TimeSpan runTime = TimeSpan.FromSeconds(1.5);
    /// <summary>
    /// One progress object for the actor's lifetime; every progress and completed message carries
    /// this same instance, mutated by MarkAsCompleted or MarkAsErrored.
    /// </summary>
    private readonly SingleProgress progress = new();

    public J1587BusLampsListerActor([DisallowNull] IApciPlusService apciPlusService,
                                       [DisallowNull] IDataSourceFactory dataSourceFactory,
                                       [DisallowNull] IMapperService mapperService,
                                       [DisallowNull] ILogService logService,
                                       [DisallowNull] ISerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(serializer);
        ArgumentNullException.ThrowIfNull(apciPlusService);
        ArgumentNullException.ThrowIfNull(dataSourceFactory);
        this.logService = logService;
        this.serializer = serializer;
        this.apciPlusService = apciPlusService;
        this.dataSourceFactory = dataSourceFactory;
        this.mapperService = mapperService;
    }

    protected override void PreStart()
    {
        // The actor must be Idle before its first message, since Idle is where BusListLampsMessage
        // is handled.
        Become(Idle);
    }

    private void Idle()
    {
        ReceiveAsync<BusListLampsMessage>(async message =>
           {
               // Self and Context.Parent are copied into locals because the observable callbacks
               // below may run outside the actor's message context, where Akka's Self and Context
               // are not available.
               var replyTo = message.ReplyTo;
               var self = Self;
               var parent = Context.Parent;

               IDisposable? disposable = null;
               // Keyed by MID; only the first response seen for a MID is kept (see the ContainsKey
               // check below).
               var lamps = new Dictionary<ushort, ILamps>();

               var node = new Tea2Node
               {
                   Mid = 140,
                   Id = new Tea2NodeId { Mid = 140 }
               };
               var filter = new FilterExpression<ITea2ParameterFilter>(FilterOperation.And, [
                   new PidFilter { Pids = [(short)pid], Mids = [140] }
               ]);

               // Sends the initial progress before any request work, so the requester hears back
               // even if building or sending the request throws.
               replyTo.Tell(new BusListLampsProgressMessage(progress), self);

               try
               {
                   var cancellationToken = new CancellationTokenSource();

                   var request = new Tea2ParameterRequest()
                   {
                       Connection = message.Connection,
                       Node = node,
                       Filter = filter,
                       DataSource = dataSourceFactory.CreateDataSource(message.ConnectionInformation, message.ProductInformation),
                       AbortOnError = true,
                       Properties = ParameterProperty.Value
                   };

                   var parameterResponsesObservable = await apciPlusService.HandleAsync(request, cancellationToken.Token);
                   // The switch to Busy happens only after HandleAsync returns, so a failure while
                   // creating the request leaves the actor in Idle.
                   Become(() => Busy(cancellationToken));

                   disposable = parameterResponsesObservable.Subscribe(response =>
                   {

                       try
                       {
                           // Parameter-level errors inside an otherwise successful response are
                           // only logged; the response is still mapped below.
                           foreach (var error in response.ParameterResults?.Errors ?? [])
                           {
                               logService.Error(error.CreateReport() ?? "");
                           }

                           var parameters = mapperService.Map<IReadOnlyList<IListParametersResult>>(response)
                                                       .Where(r => r.Parameter is not null)
                                                       .Select(r => r.Parameter!)
                                                       .ToList();
                           // Responses that map to no parameter are skipped, adding nothing to the
                           // dictionary.
                           if (parameters.Count == 0)
                           {
                               return;
                           }

                           // Only the first value of the first parameter is read; its NodeId must
                           // be a Mid and its Value a DoubleValue, otherwise the response is
                           // ignored.
                           var mid = parameters.FirstOrDefault()?.ParameterValues?[0].NodeId as Mid;
                           var statuses = parameters.FirstOrDefault()?.ParameterValues?[0].Value as DoubleValue;
                           if (mid is not null
                               && statuses is not null
                               && !lamps.ContainsKey(mid.Value))
                           {
                               // The double status is truncated to a byte before Lamps is built,
                               // e.g. 12.0 becomes 12.
                               lamps.Add(mid.Value, new Lamps((byte)statuses.Value));
                           }
                       }
                       catch (Exception exception)
                       {
                           logService.Error($"Errored: {exception.CreateReport()}");
                           // An exception while handling one response is logged and reported to
                           // the requester as completed, but the subscription itself is not
                           // disposed here.
                           replyTo.Tell(new BusListLampsCompletedMessage(progress), self);
                       }
                   }, exception =>
                   {
                       var msg = $"Errored: {exception.CreateReport()}";
                       logService.Error(msg);
                       // A timeout for exactly this pid on MID 140 is handled apart from other
                       // errors: progress is marked errored and both the requester and the parent
                       // are told. Any other error goes to HandleError and the subscription is
                       // disposed.
                       if (exception is ParameterException pe
                           && pe.ParameterTimedOutException is not null
                           && pe.ParameterId.Code == $"PID {pid}"
                           && pe.NodeId is ITea2NodeId tea2NodeId
                           && tea2NodeId.Mid == 140)
                       {
                           progress.MarkAsErrored();
                           var failureMessage = new BusListLampsCompletedMessage(progress);
                           replyTo.Tell(failureMessage, self);
                           parent.Tell(failureMessage, self); // We want to reset the global progress, too
                       }
                       else
                       {
                           HandleError(exception, mapperService, replyTo, self, parent);
                           disposable?.Dispose();
                       }
                   }, () =>
                   {
                       logService.Info($"Completed.");
                       // Completion is marked before the result is sent, so the progress carried
                       // with the lamps result already shows as completed.
                       progress.MarkAsCompleted();

                       // With no lamps collected, no result message is sent; only the completed
                       // message below follows.
                       if (lamps.Count > 0)
                       {
                           var listLampsResult = new ListLampsResult
                           {
                               Lamps = GroupLamps([.. lamps.Values])
                           };
                           replyTo.Tell(new BusListLampsProgressMessage(progress, listLampsResult), self);

                           logService.Debug($"List lamps completion for J1587: Malfunction Indicator: {listLampsResult.Lamps.MalfunctionIndicatorLamp} Stop: {listLampsResult.Lamps.RedStopLamp} Warning: {listLampsResult.Lamps.AmberWarningLamp} Protect: {listLampsResult.Lamps.ProtectLamp}");
                       }

                       var message = new BusListLampsCompletedMessage(progress);
                       replyTo.Tell(message, self);
                       parent.Tell(message, self); // We want to reset the global progress, too

                       disposable?.Dispose();
                   });
               }
               catch (Exception exception)
               {
                   logService.Error($"Errored: {exception.CreateReport()}");
                   HandleError(exception, mapperService, replyTo, self, parent);
                   disposable?.Dispose();
               }
           });
    }

    private void Busy(CancellationTokenSource cancellationTokenSource)
    {
        // Registered before the IMessage handler because Akka uses the first matching handler, so
        // a cancel is served even if it also matches IMessage.
        Receive<CancelMessage>(message =>
        {
            cancellationTokenSource.Cancel();
        });

        // Every other IMessage while a request runs is answered with an InvalidStateMessage naming
        // the Busy state and the message type.
        Receive<IMessage>(message =>
        {
            var error = new InvalidStateMessage(message, nameof(Busy), $"Busy, no other action can be performed now. {message.GetType().Name}");
            Sender.Tell(error);
        });
    }

    #region Implementation

    /// <summary>
    /// Merges per-MID lamp states into one ILamps. No lamps gives defaultLamps, and a single
    /// distinct entry is returned unchanged. Otherwise the warning, stop and protect lamps are each
    /// combined with GroupLamp. The malfunction indicator is always rebuilt as new
    /// MalfunctionIndicatorLamp(0), whatever the inputs held.
    /// </summary>
    private static ILamps GroupLamps(IReadOnlyList<ILamps> lamps)
    {
        if (lamps.IsNullOrEmpty())
        {
            return defaultLamps;
        }

        // Distinct relies on the equality of the ILamps implementation, so two MIDs reporting
        // equal lamps collapse to one and take the single-entry shortcut.
        var lampsList = lamps.Where(x => x is not null)
                           .Distinct()
                           .ToList();
        if (lampsList.Count == 1)
            return lampsList[0];

        // Get all individual lamps
        var warningLamps = lampsList.Select(l => l.AmberWarningLamp).ToList();
        var stopLamps = lampsList.Select(l => l.RedStopLamp).ToList();
        var protectLamps = lampsList.Select(l => l.ProtectLamp).ToList();

        // Group WarningLamp
        var groupedWarning = GroupLamp(warningLamps,
            (isActive, flashStatus) => new WarningLamp(isActive, flashStatus));

        // Group StopLamp
        var groupedStop = GroupLamp(stopLamps,
            (isActive, flashStatus) => new StopLamp(isActive, flashStatus));

        // Group ProtectLamp
        var groupedProtect = GroupLamp(protectLamps,
            (isActive, flashStatus) => new ProtectLamp(isActive, flashStatus));

        // Return a new instance with grouped lamps
        return new Lamps(new MalfunctionIndicatorLamp(0), groupedWarning, groupedStop, groupedProtect);
    }

    // Helper function to group lamps by actual states
    private static TLamp? GroupLamp<TLamp>(IReadOnlyList<ILamp> lamps, Func<bool, FlashStatus, TLamp> lampFunc) where TLamp : class, ILamp
    {
        // Returns null for an empty list, so the merged Lamps can hold a null lamp.
        if (lamps.IsNullOrEmpty()) return default;

        // Determine the actual states for IsActive and FlashStatus
        var isActive = lamps.Any(l => l.IsActive); // If any lamp is active, the group is active
        // Example: a warning lamp that is active with Off and one that is inactive with Fast merge
        // into active with Fast.
        var flashStatus = GroupFlashStatus(lamps.Select(l => l.FlashStatus).ToList());

        // Return a new instance of the lamp type with the determined actual states
        return lampFunc(isActive, flashStatus);
    }

    // Helper function to group FlashStatus values based on their actual states
    private static FlashStatus GroupFlashStatus(IReadOnlyList<FlashStatus> flashStatusList)
    {
        // Precedence is Fast, then Off, then the fallback value 2. For example, [Off, Fast] gives
        // Fast and [Off, 2] gives Off, while an empty list or a list with neither Fast nor Off
        // gives 2.
        if (flashStatusList.IsNullOrEmpty()) return (FlashStatus)2;

        // Determine if any lamp is FastFlash (indicating urgency)
        if (flashStatusList.Any(fs => fs == FlashStatus.Fast))
            return FlashStatus.Fast;

        // If no FastFlash, check whether any lamp is Off
        if (flashStatusList.Any(fs => fs == FlashStatus.Off))
            return FlashStatus.Off;

        return (FlashStatus)2; // Default fallback
    }
    #endregion
}

/*
 * Drives single bus-job actors with the messages their parents would send, and checks what the
 * actors send back to the requester and parent probes. Fake builds DispatchProxy doubles whose
 * calls go to a delegate keyed by method name; when the delegate returns null, Device's defaults
 * answer instead. Most actors are made with Props in the TestKit's own system. Actors that need
 * the program's services run through RunInProgram instead. It builds the program's registrations
 * in a temporary directory, lets the test swap some of them, and hands over the resolved
 * IActorSystem.
 */
using System.Reflection;
using Akka.Actor;
using Akka.TestKit.Xunit2;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Adapter.Connect;
using ElvaRo.Core.ActorModel.Actors.Adapter.ControlParameters;
using ElvaRo.Core.ActorModel.Actors.Adapter.SetBroadcast;
using ElvaRo.Core.ActorModel.Actors.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.Bus.J1939;
using ElvaRo.Core.ActorModel.Actors.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Actors.Bus.StreamDltLogs;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.ActorModel.Messages.Adapter.ControlParameters;
using ElvaRo.Core.ActorModel.Messages.Adapter.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.Bus.Connect;
using ElvaRo.Core.ActorModel.Messages.Bus.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.SetBroadcast;
using ElvaRo.Core.ActorModel.Messages.Bus.StreamDltLogs;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Sovd.Types;
using Sovd.Types.Interfaces;
using Xunit;
using WrapperConnection = ElvaRo.ApciPlusWrapper.Domain.IConnection;
using WrapperConnectionInfo = ElvaRo.ApciPlusWrapper.Domain.IConnectionInfo;
using WrapperRp1210Connection = ElvaRo.ApciPlusWrapper.Domain.IRp1210Connection;

namespace Tests.ActorModel;

/// <summary>
/// Single actors of the bus jobs, sent the messages that their parents send them; TestKit probes stand
/// for the parents, the bus actors and the requesters.
/// </summary>
public class BusJobActorTests : TestKit
{
    /// <summary>
    /// Upper bound for every expectation in this class; actors here may answer asynchronously
    /// through services.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

    /// <summary>A service or domain object whose calls the answer takes by method name; the rest answer as a Device does.</summary>
    public class Fake : ConnectCompletesTests.Device
    {
        /// <summary>
        /// Set by Create right after the proxy is built; any call before that would invoke a null
        /// delegate.
        /// </summary>
        private Func<string, object?[], object?> answer = null!;

        /// <summary>
        /// DispatchProxy.Create returns an object that is both T and Fake, so the cast through
        /// object reaches the private field. Property getters arrive by their accessor names, e.g.
        /// "get_Info".
        /// </summary>
        public static T Create<T>(Func<string, object?[], object?> answer)
        {
            var fake = DispatchProxy.Create<T, Fake>();
            ((Fake)(object)fake!).answer = answer;
            return fake;
        }

        /// <summary>
        /// A null answer can't make a call return null: it falls to Device, which for an interface
        /// return type hands out another Device proxy.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args)
            => answer(method!.Name, args!) ?? base.Invoke(method, args);
    }

    // Runs the job in the program's actor system, over its services (as ConnectJobTests registers them)
    // with the given ones replaced.
    private static void RunInProgram(Action<IServiceCollection> replace, Action<IActorSystem> job)
    {
        // Each run gets its own directory with the "actormodel-" prefix; the finally deletes it
        // even when the job throws.
        var work = Directory.CreateTempSubdirectory("actormodel-");
        try
        {
            // Default wrapper service: a Fake whose every call falls through to Device's answers.
            var services = ConnectJobTests.Services(Fake.Create<IApciPlusService>((_, _) => null), work);
            // Replacements are applied before BuildServiceProvider, so the resolved actor system
            // and its actors see them.
            replace(services);
            // The provider is disposed as soon as the job returns, so every expectation must
            // finish inside the job.
            using var provider = services.BuildServiceProvider();
            job(provider.GetRequiredService<IActorSystem>());
        }
        finally
        {
            work.Delete(recursive: true);
        }
    }

    /// <summary>
    /// A new instance on each access, with a null first argument and a loopback host and URL.
    /// </summary>
    private static SovdConnectionInformation SovdInformation => new(null!, "127.0.0.1", "https://127.0.0.1");

    [Fact]
    public void CreateConnections_OnTwoBuses_CompletesOnlyOnceBothHaveConnected()
    {
        // Created straight from Props, without the program's services.
        var creator = Sys.ActorOf(Props.Create<ConnectionCreatorActor>());
        var requester = CreateTestProbe();
        var j1587 = CreateTestProbe();
        var j1939 = CreateTestProbe();
        var j1587Information = new J1587ConnectionInformation();
        var j1939Information = new J1939ConnectionInformation();
        creator.Tell(new CreateConnectionsMessage(new Vocom2Adapter(),
            new Dictionary<IConnectionInformation, IActorRef> { [j1587Information] = j1587.Ref, [j1939Information] = j1939.Ref }, requester.Ref, false));
        // Each bus in the dictionary gets the connect message matching its kind, and the requester
        // gets a first progress.
        j1587.ExpectMsg<J1587BusConnectMessage>();
        j1939.ExpectMsg<J1939BusConnectMessage>();
        requester.ExpectMsg<CreateConnectionsProgressMessage>();

        // The completion is sent with the bus probe as sender, as a bus actor would reply.
        creator.Tell(new CanBusConnectCompletedMessage(j1587Information, CompletedProgress.Instance, j1587.Ref, null!), j1587.Ref);
        // After only one of the two buses, the requester must see progress, not completion.
        requester.ExpectMsg<CreateConnectionsProgressMessage>();
        creator.Tell(new CanBusConnectCompletedMessage(j1939Information, CompletedProgress.Instance, j1939.Ref, null!), j1939.Ref);

        // One bus actor per connection information in the request, so two.
        Assert.Equal(2, requester.ExpectMsg<CreateConnectionsCompletedMessage>().BusActors.Count);
    }

    [Fact]
    public void SetBroadcast_OnTwoJ1587Buses_CompletesOnlyOnceBothHaveSetIt()
    {
        var setter = Sys.ActorOf(Props.Create<AdapterBroadcastSetterActor>());
        var requester = CreateTestProbe();
        var first = CreateTestProbe();
        var second = CreateTestProbe();
        // The second key sets IsHighSpeedSupported, so the two J1587 keys differ even if the
        // information compares by value.
        setter.Tell(new AdapterSetBroadcastMessage(requester.Ref, true, null, new Dictionary<IConnectionInformation, IActorRef>
            { [new J1587ConnectionInformation()] = first.Ref, [new J1587ConnectionInformation { IsHighSpeedSupported = true }] = second.Ref }));
        first.ExpectMsg<BusSetBroadcastMessage>();
        second.ExpectMsg<BusSetBroadcastMessage>();

        // Completions are told with each bus probe as sender, so the setter can tell which bus has
        // finished.
        setter.Tell(new BusSetBroadcastCompletedMessage(CompletedProgress.Instance), first.Ref);
        requester.ExpectMsg<AdapterSetBroadcastProgressMessage>();
        setter.Tell(new BusSetBroadcastCompletedMessage(CompletedProgress.Instance), second.Ref);

        requester.ExpectMsg<AdapterSetBroadcastCompletedMessage>();
    }

    // Asks a controller, a child of the TestActor, to freeze a PGN of the J1939 unit at address 0, over the given bus.
    private void ControlJ1939Parameter(IActorRef requester, IConnectionInformation busInformation)
    {
        // As a child of the TestActor, the controller's replies to its parent land in the
        // TestActor's queue, read by the plain ExpectMsg calls.
        var controller = ChildActorOf(Props.Create<AdapterParameterControllerActor>());
        // Each request maps the bus information to a fresh probe that never answers, so any reply
        // comes from the controller itself.
        controller.Tell(new AdapterControlParametersMessage(requester, "partner", new ProductInformation("vin", "make", "model"),
            [new ControlParameterInput { NodeId = new J1939NodeId(0x00), ParameterId = new Pgn { Number = 65259 }, ControlAction = ControlAction.FreezeCurrentState }],
            new Dictionary<IConnectionInformation, IActorRef> { [busInformation] = CreateTestProbe().Ref }));
    }

    [Fact]
    public void ControlParameters_OnAJ1939Bus_AnswersTheRequesterAndTheParentWithAnError()
    {
        var requester = CreateTestProbe();
        ControlJ1939Parameter(requester.Ref, new J1939ConnectionInformation());

        // Both the requester and the parent must get the error within Wait.
        requester.ExpectMsg<ErroredMessage>(Wait);
        ExpectMsg<ErroredMessage>(Wait);
    }

    [Fact]
    public void ControlParameters_WithNoBusForTheNode_AnswersTheParentToo()
    {
        var requester = CreateTestProbe();
        // A J1587 information means the dictionary holds no J1939 bus for the J1939 node.
        ControlJ1939Parameter(requester.Ref, new J1587ConnectionInformation());

        requester.ExpectMsg<ErroredMessage>(Wait);
        ExpectMsg<ErroredMessage>(Wait);
    }

    [Fact]
    public void ExecuteRoutine_OnJ1939NotFlaggedBendix_AnswersTheRequesterWithAnError()
    {
        var executor = Sys.ActorOf(Props.Create<J1939BusRoutineExecutorActor>());
        var requester = CreateTestProbe();
        var node = CreateTestProbe();

        // The connection is a Fake whose calls all fall back to Device, and the node probe never
        // answers.
        executor.Tell(new BusExecuteRoutineMessage<IJ1939NodeId>(requester.Ref, Fake.Create<WrapperConnection>((_, _) => null),
            new J1939ConnectionInformation(), new ProductInformation("vin", "make", "model"), "tester",
            new Routine<IJ1939NodeId>("ROUTINE", default, new J1939NodeId(0x00), null!, false), CancellationToken.None, node.Ref));

        // Only the requester's error is checked here.
        requester.ExpectMsg<ErroredMessage>(Wait);
    }

    [Fact]
    public void PgnRequest_AfterAReadoutError_IsStillAnswered()
    {
        // An RP1210 connection on which no unit answers: the PGN's readout ends with no response.
        var connection = Fake.Create<WrapperConnection>((name, _) => name == "get_Info"
            ? Fake.Create<WrapperConnectionInfo>((info, _) => info == "get_Carrier" ? ConnectCompletesTests.Device.Create(typeof(WrapperRp1210Connection)) : null)
            : null);
        // The connection's Info getter returns an info Fake whose Carrier is a Device proxy of the
        // RP1210 connection; every other call takes Device's default.
        RunInProgram(_ => { }, system =>
        {
            // Created through the program's system so the coordinator gets its services.
            var coordinator = system.CreateActor<J1939MessengerCoordinatorActor>();
            var requester = CreateTestProbe();
            // The readout error comes first, before the coordinator has any connection; the
            // requester gets the same message type back.
            coordinator.Tell(new J1939PgnReadoutErroredMessage(new ProdComException("no answer"), null, requester.Ref));
            requester.ExpectMsg<J1939PgnReadoutErroredMessage>(Wait);

            coordinator.Tell(new J1939ConnectionMessage(connection, requester.Ref));
            // Address 0 and PGN 65259, with a 100 ms timeout; the request must still be served
            // after the earlier error.
            coordinator.Tell(new J1939PgnRequestMessage(new J1939PgnMessage(0x00, 65259, 6, TimeSpan.FromMilliseconds(100)), requester.Ref));

            // FishForMessage skips any progress or other replies until the completion.
            requester.FishForMessage(message => message is J1939PgnCompletedMessage, Wait);
        });
    }

    [Fact]
    public void SovdListParameters_WithNoInputs_FetchesTheParametersThatTheNodeHolds()
    {
        var fetched = CreateTestProbe();
        // The metadata call returns one parameter with code F190. The value call sends its third
        // argument to the fetched probe and then yields a null result. Any other call returns null
        // and falls back to Device.
        var sovd = Fake.Create<ISovdService>((name, args) => name switch
        {
            nameof(ISovdService.GetParameterMetadataAsync) => Task.FromResult<IReadOnlyList<ListParametersResult>>(
                [new ListParametersResult { Parameter = new Parameter { Id = new Doid { Code = "F190" } } }]),
            nameof(ISovdService.GetParameterValueAsync) => Task.Run(() => fetched.Ref.Tell(args[2])).ContinueWith(_ => (ListParametersResult?)null),
            _ => null,
        });
        // The SOVD Fake replaces the registered ISovdService, so the lister resolved below uses
        // it.
        RunInProgram(services => services.Replace(ServiceDescriptor.Singleton(sovd)), system =>
        {
            var lister = system.CreateActor<SovdBusParameterListerActor>();
            var node = new Iso15765CanNode { Id = new NodeName { Family = 1, Type = 2, Position = 3 } };

            // The input list is empty, and the node maps to the TestActor, which stands for the
            // node's actor.
            lister.Tell(new SovdBusListParametersMessage(TestActor, Fake.Create<ISovdConnection>((_, _) => null), "tester", SovdInformation,
                new ProductInformation("vin", "make", "model"), [], new Dictionary<INode, IActorRef> { [node] = TestActor }));

            // With no inputs, the value call must come for the code the metadata listed.
            fetched.ExpectMsg("F190", Wait);
        });
    }

    // The stream of a DLT trigger: reports its token to the probe and runs until it is cancelled.
    private static Task Stream(IActorRef probe, CancellationToken token)
    {
        // The token goes out first, so the test can keep it and later check whether this stream
        // was cancelled.
        probe.Tell(token);
        // Completes only when the token is cancelled, then as a cancelled task.
        return Task.Delay(Timeout.Infinite, token);
    }

    [Fact]
    public void DltStream_StartedAgainWhileStreaming_KeepsTheNewStream()
    {
        var streams = CreateTestProbe();
        var deleted = CreateTestProbe();
        var triggers = 0;
        // Trigger ids count up per creation (trigger1, trigger2, …), which tells the first trigger
        // from the second. The stream takes its token from the fifth argument. Deletion reports
        // the id it was given.
        var sovd = Fake.Create<ISovdService>((name, args) => name switch
        {
            nameof(ISovdService.CreateDltTriggerAsync) => Task.FromResult(new DltTriggerResponse
                { Id = $"trigger{Interlocked.Increment(ref triggers)}", ObservedResource = "apps/dlt/logs", Lifetime = 3600 }),
            nameof(ISovdService.StreamDltLogsAsync) => Stream(streams.Ref, (CancellationToken)args[4]!),
            nameof(ISovdService.DeleteDltTriggerAsync) => Task.Run(() => deleted.Ref.Tell(args[1])),
            _ => null,
        });
        var log = Fake.Create<ILogService>((_, _) => null);
        // Built with its constructor arguments directly, not through the program's services.
        var streamer = Sys.ActorOf(Props.Create(() => new SovdBusDltStreamActor(sovd, log, new FileLogOptions(), new InternalOptions())));
        var start = new SovdBusDltStreamStartMessage(Fake.Create<ISovdConnection>((_, _) => null), SovdInformation);

        streamer.Tell(start);
        streams.ExpectMsg<CancellationToken>(Wait);
        // A second start while the first stream still runs; it must yield a new stream token.
        streamer.Tell(start);
        var restarted = streams.ExpectMsg<CancellationToken>(Wait);
        // The first run has ended: its end reached the actor before the Identify below.
        deleted.ExpectMsg("trigger1", Wait);
        // The Identify goes in with the streams probe as sender; its reply shows that the actor
        // has handled every message queued before it.
        streamer.Tell(new Identify(null), streams.Ref);
        streams.ExpectMsg<ActorIdentity>(Wait);

        // The first run's end must not have cancelled the stream that replaced it.
        Assert.False(restarted.IsCancellationRequested);
    }
}

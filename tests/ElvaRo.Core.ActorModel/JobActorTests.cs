/*
 * Drives single job actors built the way the program's actor system builds them:
 * Akka.DependencyInjection resolves them over the program's registrations, with the Stack double
 * as the wrapper's service. The chained constructors give each test instance its own Stack,
 * temporary directory and provider, and pass the provider to the TestKit's actor system. Dispose
 * ends the TestKit first, then disposes the provider and deletes the directory. Stack records
 * every request and the latest cancellation token, so tests can check what an actor asked for and
 * whether it cancelled. Tests set Stack.Answer before or between messages to shape the next
 * responses.
 */
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Akka.Actor;
using Akka.DependencyInjection;
using Akka.TestKit;
using Akka.TestKit.Xunit2;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTestRun.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Commands.ParameterMonitoring.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Actors.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Actors.Node.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.Node.MonitorParameters;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Actors.ProdCom.ListNodes;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Adapter.ListNodes;
using ElvaRo.Core.ActorModel.Messages.Bus.ListParameters;
using ElvaRo.Core.ActorModel.Messages.Bus.WriteParameters;
using ElvaRo.Core.ActorModel.Messages.Node.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.Node.MonitorParameters;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ExecuteRoutine;
using ElvaRo.Core.ActorModel.Messages.ProdCom.ListNodes;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using Microsoft.Extensions.DependencyInjection;
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using IParameterId = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameterId;
using ServiceProvider = Microsoft.Extensions.DependencyInjection.ServiceProvider;
using Xunit;

namespace Tests.ActorModel;

/// <summary>
/// Single actors of the routine, parameter monitor, parameter writing and node listing jobs, created as the program's actor
/// system creates them (Akka.DependencyInjection over the program's registrations, with the wrapper's
/// service replaced) and driven with the messages their parents send.
/// </summary>
public class JobActorTests : TestKit
{
    /// <summary>
    /// Upper bound for every wait in this class.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    private const string Completed = ConnectJobTests.Completed;

    /// <summary>The wrapper's service: answers with the given response or stream, fails with the given exception, else never; keeps the requests and the last one's token.</summary>
    private sealed class Stack : IApciPlusService
    {
        /// <summary>
        /// Written by the test thread and read on the actors' threads, hence volatile. An Exception
        /// faults the returned task itself, so the request call fails. A TResponse gives one
        /// response, a stream is returned as is, and anything else never answers.
        /// </summary>
        public volatile object? Answer;
        /// <summary>
        /// Overwritten on each call, so it holds only the latest request's token.
        /// </summary>
        public CancellationToken Token;
        /// <summary>
        /// Concurrent because actors enqueue from their threads while the test reads.
        /// </summary>
        public readonly ConcurrentQueue<object> Requests = new();

        public Task<IObservable<TResponse>> HandleAsync<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default)
            where TResponse : IResponse
        {
            Token = cancellationToken;
            Requests.Enqueue(request);
            return Answer is Exception failure ? Task.FromException<IObservable<TResponse>>(failure) : Task.FromResult(Answer switch
            {
                TResponse response => Observable.Return(response),
                IObservable<TResponse> stream => stream,
                _ => Observable.Never<TResponse>(),
            });
        }
    }

    private readonly Stack stack;
    private readonly DirectoryInfo work;
    private readonly ServiceProvider provider;

    /// <summary>
    /// xUnit creates one instance per test, so every test starts with a fresh Stack and directory.
    /// </summary>
    public JobActorTests() : this(new Stack(), Directory.CreateTempSubdirectory("actormodel-"))
    {
    }

    /// <summary>
    /// The registrations are built over this Stack, so every actor resolved here sends its requests
    /// to it.
    /// </summary>
    private JobActorTests(Stack stack, DirectoryInfo work) : this(stack, work, ConnectJobTests.Services(stack, work).BuildServiceProvider())
    {
    }

    /// <summary>
    /// The dependency resolver setup is what lets DependencyResolver.For(Sys) build actors with
    /// services from this provider.
    /// </summary>
    private JobActorTests(Stack stack, DirectoryInfo work, ServiceProvider provider)
        : base(BootstrapSetup.Create().And(DependencyResolverSetup.Create(provider)))
    {
        (this.stack, this.work, this.provider) = (stack, work, provider);
    }

    protected override void Dispose(bool disposing)
    {
        // The TestKit is disposed before the provider, so its actors are no longer running on the
        // services being disposed.
        base.Dispose(disposing);
        provider.Dispose();
        work.Delete(recursive: true);
    }

    /// <summary>
    /// Props come from the dependency resolver, so the actor's constructor arguments are resolved
    /// from the provider.
    /// </summary>
    private IActorRef Create<TActor>() where TActor : ActorBase => Sys.ActorOf(DependencyResolver.For(Sys).Props<TActor>());

    private static T Device<T>() => (T)ConnectCompletesTests.Device.Create(typeof(T));

    /// <summary>
    /// One product shared by all requests in this class.
    /// </summary>
    private static readonly IProductInformation Product = new ProductInformation(new ChassisIdentifier("FH  A123456"), "", "", "", default, null);

    [Fact]
    public void NodeRoutine_CancelMessage_CancelsTheRunningRequest()
    {
        var executor = Create<J1939NodeRoutineExecutorActor>();
        // With no answer set, the routine's stream never answers, so the routine runs until the
        // cancel.
        executor.Tell(J1939Routine());
        executor.Tell(new CancelMessage());

        // The cancel must reach the token passed to the stack for the running request.
        AwaitCondition(() => stack.Token.IsCancellationRequested, Wait);
    }

    // A J1939 routine request from the test actor, which is also its requester, on the given connection or a fake one.
    private NodeExecuteRoutineMessage<IJ1939Node> J1939Routine(IConnection? connection = null)
        => new(null!, connection ?? Device<IConnection>(), null!, Product, "tester", TestActor,
            "Bendix_R001", default, false, Device<IJ1939Node>(), CancellationToken.None);

    [Fact]
    public void NodeRoutine_AProgressWithAnError_EndsTheRoutine_AndTheNextOneRuns()
    {
        // The routine's stream reports an error and sends nothing more.
        stack.Answer = Observable.Never<ITea2PlusOnVehicleTestRunResponse>()
            .StartWith(new Tea2PlusOnVehicleTestRunResponse { Progress = 10, Error = new ApciPlusWrapperException("no answer") });
        var executor = Create<J1939NodeRoutineExecutorActor>();

        // The second run must also end in an error and not be refused as an invalid state, which
        // shows the first routine's end freed the executor.
        for (var routine = 0; routine < 2; routine++)
        {
            executor.Tell(J1939Routine());
            Assert.IsType<ErroredMessage>(FishForMessage(message => message is ErroredMessage or InvalidStateMessage, Wait));
        }
    }

    [Fact]
    public void NodeRoutine_TheRoutineRequestFails_TheNextOneRuns()
    {
        // The request call itself fails, rather than the stream.
        stack.Answer = new ApciPlusWrapperException("no such test");
        var executor = Create<J1939NodeRoutineExecutorActor>();

        for (var routine = 0; routine < 2; routine++)
        {
            executor.Tell(J1939Routine());
            Assert.IsType<ErroredMessage>(FishForMessage(message => message is ErroredMessage or InvalidStateMessage, Wait));
        }
    }

    [Fact]
    public void NodeRoutine_CancelledRoutineEndsAfterTheNextStarted_TheNextKeepsItsConnectionAndRuns()
    {
        // A Subject keeps the first routine's stream open until the test completes it.
        var cancelled = new Subject<ITea2PlusOnVehicleTestRunResponse>();
        stack.Answer = cancelled;
        var executor = Create<J1939NodeRoutineExecutorActor>();
        executor.Tell(J1939Routine());
        // Waits until the executor has subscribed, so the cancel hits a running routine.
        AwaitCondition(() => cancelled.HasObservers, Wait);
        executor.Tell(new CancelMessage());
        // Later requests get a stream that never answers.
        stack.Answer = null;
        var disposed = false;
        // Records whether the second routine's connection is disposed.
        var connection = BusJobActorTests.Fake.Create<IConnection>((name, _) => name == "Dispose" ? disposed = true : null);
        executor.Tell(J1939Routine(connection));
        // Waits until the second routine's request has reached the stack before ending the first.
        AwaitCondition(() => stack.Requests.Count == 2, Wait);

        // The cancelled first routine ends only now, after the second has started.
        cancelled.OnCompleted();
        // A third routine while the second still runs must be refused, which shows the first
        // routine's end did not end the second.
        executor.Tell(J1939Routine());

        // The first routine's end must not dispose the connection the second routine holds.
        Assert.False(disposed);
        Assert.IsType<InvalidStateMessage>(FishForMessage(message => message is InvalidStateMessage or ErroredMessage, Wait));
    }

    [Fact]
    public void NodeParameterMonitor_AValueWithAnError_RepliesThatError()
    {
        var parameter = new PidParameter { Id = new Tea2ParameterId { Code = "PID 84" }, SourceNodes = [] };
        // One progress whose single value carries an error.
        stack.Answer = new Tea2ParameterMonitoringResponse
        {
            Progress = 50,
            MonitoringValues = new Dictionary<ITea2Parameter, IMonitoringValue> { [parameter] = new MonitoringValue { Error = new ApciPlusWrapperException("no answer") } },
        };
        var monitor = Create<J1587NodeParameterMonitorActor>();
        monitor.Tell(new NodeMonitorParametersMessage<IJ1587Node>(TestActor, Device<IConnection>(), null!, Product, "tester",
            new J1587Node { Id = new Mid { Value = 128 } }, [], TimeSpan.FromSeconds(1), default));

        // Progress messages without a value are skipped, and the first one with a value must carry
        // the stack's error.
        var reply = (NodeMonitorParametersProgressMessage)FishForMessage(message => message is NodeMonitorParametersProgressMessage { Value: not null }, Wait);
        Assert.NotNull(reply.Value.Error);
    }

    /// <summary>
    /// The MID 128 unit with a main software part number; the writer's bus dictionary and the
    /// inputs both refer to it.
    /// </summary>
    private static readonly J1587Node Engine = new() { Id = new Mid { Value = 128 }, MainSoftware = new Software { PartNumber = "20512345" } };

    // Writes the given values of parameter 1234 (null: for the vehicle) on the engine unit, whose listing reports
    // that it holds the parameter.
    private void WriteJ1587Parameter(params (IMid? Unit, string Value)[] inputs)
    {
        var writer = Create<J1587BusParameterWriterActor>();
        // Each input becomes one write of parameter 1234 with its string value, and a null unit
        // becomes a null NodeId. The engine maps to a probe that never answers.
        writer.Tell(new BusWriteParametersMessage(TestActor, Device<IConnection>(), "tester", new J1587ConnectionInformation(), Product,
            inputs.Select(input => new WriteParameterInput
            {
                NodeId = input.Unit!, ParameterFilters = new Dictionary<IParameterId, IValue> { [new Doid { Code = "1234" }] = new StringValue { Value = input.Value } },
            }).ToList(),
            new Dictionary<INode, IActorRef> { [Engine] = CreateTestProbe().Ref }));

        // Stands for the bus parameter listing; its replies are told with this probe as sender.
        var lister = CreateTestProbe();
        // The listed parameter has code 1234, comes from MID 128, and has its own Wrapped
        // parameter.
        var parameter = new AddressParameter
        {
            Id = new Tea2ParameterId { Code = "1234" }, SourceNodes = [new Tea2NodeId { Mid = 128 }], Wrapped = new Torronix.ApciPlus.Tea2.AddressParameter("1234"),
        };
        // One progress with the parameter, then completion: only after the listing can the writer
        // build its update requests.
        writer.Tell(new BusListParametersProgressMessage(new SingleProgress(), null!, new ParameterResults { Parameters = [parameter] }), lister.Ref);
        writer.Tell(new BusListParametersCompletedMessage(CompletedProgress.Instance), lister.Ref);
    }

    [Fact]
    public void J1587WriteParameters_ForAUnit_RequestsTheUnitsUpdate()
    {
        WriteJ1587Parameter((Engine.Id, "unit"));

        AwaitCondition(() => stack.Requests.OfType<Tea2ParameterUpdateRequest>().Any(), Wait);
        // Exactly one unit update request with exactly one entry, for MID 128 and code 1234.
        var (unit, parameter) = stack.Requests.OfType<Tea2ParameterUpdateRequest>().Single().Parameters.Single();
        Assert.Equal(((byte)128, "1234"), (unit.Mid, parameter.Id.Code));
    }

    [Fact]
    public void J1587WriteParameters_OneParameterForTheVehicleAndForAUnit_EachRequestKeepsItsValue()
    {
        // The same parameter is written once for the vehicle and once for the engine unit.
        WriteJ1587Parameter((null, "vehicle"), (Engine.Id, "unit"));

        AwaitCondition(() => stack.Requests.OfType<Tea2ParameterUpdateRequest>().Any(), Wait);
        // The vehicle request's single parameter, and the Value of the unit request's single
        // entry.
        var vehicle = (AddressParameter)stack.Requests.OfType<Tea2VehicleParameterUpdateRequest>().Single().Parameters.Single();
        var unit = (AddressParameter)stack.Requests.OfType<Tea2ParameterUpdateRequest>().Single().Parameters.Single().Value;
        // Each request must carry its own string value, not the other one's.
        Assert.Equal(("vehicle", "unit"), (((IStringRecord)vehicle.Value).Value.Value, ((IStringRecord)unit.Value).Value.Value));
        // Separate Wrapped objects, so the two requests don't share one wrapped parameter.
        Assert.NotSame(vehicle.Wrapped, unit.Wrapped);
    }

    // Starts a routine on a product with two adapters; the probes stand for the adapters.
    private (TestProbe Observer, TestProbe First, TestProbe Second) ExecuteRoutineOnTwoAdapters()
    {
        var (observer, first, second) = (CreateTestProbe(), CreateTestProbe(), CreateTestProbe());
        // Built with new, without the program's services: routine BRAKE_TEST on MID 128, with the
        // results going to the observer probe.
        Sys.ActorOf(Props.Create(() => new ProdComRoutineExecutorActor())).Tell(new ProdComExecuteRoutineMessage(
            ConnectJobTests.To<IExecuteRoutineResult>(observer), Product, [first.Ref, second.Ref], "tester", "BRAKE_TEST", default,
            new Mid { Value = 128 }, null!, false, default));
        // Both adapters get the routine before either has replied.
        first.ExpectMsg<AdapterExecuteRoutineMessage>(Wait);
        second.ExpectMsg<AdapterExecuteRoutineMessage>(Wait);
        return (observer, first, second);
    }

    [Fact]
    public void ProdComRoutine_OnTwoAdapters_CompletesWhenBothHaveCompleted()
    {
        var (observer, first, second) = ExecuteRoutineOnTwoAdapters();

        // Reply answers the executor, the sender of the message the probe last received.
        first.Reply(new AdapterExecuteRoutineCompletedMessage(CompletedProgress.Instance));
        // After only the first adapter completes, the observer must stay quiet for 500 ms.
        observer.ExpectNoMsg(TimeSpan.FromMilliseconds(500));
        second.Reply(new AdapterExecuteRoutineCompletedMessage(CompletedProgress.Instance));

        // Once both have finished, one result and then the Completed marker follow.
        observer.ExpectMsg<IExecuteRoutineResult>(Wait);
        Assert.Equal(Completed, observer.ExpectMsg<string>(Wait));
    }

    [Fact]
    public void ProdComRoutine_OnTwoAdapters_OneWithoutTheNodesBus_CompletesWithTheOther()
    {
        var (observer, first, second) = ExecuteRoutineOnTwoAdapters();

        // A "supported protocols not found" error from one adapter must not end the routine; the
        // other adapter's completion still completes it.
        first.Reply(new ErroredMessage(new SupportedProtocolsNotFoundException([]), ErroredProgress.Instance));
        observer.ExpectNoMsg(TimeSpan.FromMilliseconds(500));
        second.Reply(new AdapterExecuteRoutineCompletedMessage(CompletedProgress.Instance));

        observer.ExpectMsg<IExecuteRoutineResult>(Wait);
        Assert.Equal(Completed, observer.ExpectMsg<string>(Wait));
    }

    [Fact]
    public void ProdComListNodes_ASecondRequestWithAMetadataDownload_Completes()
    {
        var adapter = CreateTestProbe();
        var node = new J1587Node { Id = new Mid { Value = 128 } };
        // For every listing request, the auto-pilot replies with one progress carrying the node
        // and then completion, sent as the adapter.
        adapter.SetAutoPilot(new DelegateAutoPilot((sender, message) =>
        {
            if (message is AdapterListNodesMessage)
            {
                sender.Tell(new AdapterListNodesProgressMessage(new SingleProgress(), new ListNodesResult { Node = node }), adapter.Ref);
                sender.Tell(new AdapterListNodesCompletedMessage(CompletedProgress.Instance), adapter.Ref);
            }

            return AutoPilot.KeepRunning;
        }));
        // Built through the dependency resolver, so the lister gets its services.
        var lister = Create<ProdComNodeListerActor>();

        // The same lister gets two requests in turn, each with its own observer, and both must
        // complete.
        for (var request = 0; request < 2; request++)
        {
            var observer = CreateTestProbe();
            // No internet, with the one adapter probe as the product's only adapter.
            lister.Tell(new ProdComListNodesMessage(ConnectJobTests.To<IListNodesResult>(observer), Product, [adapter.Ref], InternetConnectivityType.Offline));
            Assert.Equal(Completed, observer.FishForMessage(message => message is not IListNodesResult, Wait));
        }
    }
}

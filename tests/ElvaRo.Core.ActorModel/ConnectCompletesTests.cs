/*
 * Runs a connect through the program's real services to its end, then runs later jobs on the same
 * connection. The wrapper's service is the Stack double, whose answer delegate picks a response,
 * an error or nothing for each request. The domain factory is a Device proxy. Run builds the
 * provider in a temporary directory and creates a product connection. It subscribes the connect's
 * results into a probe through ConnectJobTests.To, then runs the job while both provider and
 * connection are alive. RunConnected first waits for the Completed marker. Nodes, NodesThen and
 * Faults build answer delegates keyed on the request type.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using Akka.Actor;
using Akka.TestKit;
using Akka.TestKit.Xunit2;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.Node.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using PcmdType = ElvaRo.Core.ValueObjects.RoutineAggregate.PcmdType;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Xunit;

namespace Tests.ActorModel;

/// <summary>
/// A connect through the program's actors that runs to its end: the Vocom2 adapter is given a J1587
/// connection, so the bus connect goes to the wrapper's adapter, which the wrapper's domain factory
/// hands out: the factory is replaced by a double whose adapters and connections answer every call.
/// </summary>
public class ConnectCompletesTests : TestKit
{
    /// <summary>
    /// Upper bound for every expectation here.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
    /// <summary>
    /// The probe gets this marker in place of a result when a subscribed stream completes, as the
    /// assertions below expect.
    /// </summary>
    private const string Completed = ConnectJobTests.Completed;

    /// <summary>The wrapper's service: answers a request with the given response, or ends its stream with none.</summary>
    private sealed class Stack(Func<object, object?> answer) : IApciPlusService
    {
        /// <summary>
        /// The task is always already complete. A TResponse answer yields that one response and
        /// then completion. An Exception answer makes the stream fail with that exception, and
        /// anything else gives an empty stream that completes at once.
        /// </summary>
        public Task<IObservable<TResponse>> HandleAsync<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default)
            where TResponse : IResponse
            => Task.FromResult(answer(request) switch
            {
                TResponse response => Observable.Return(response),
                Exception failure => Observable.Throw<TResponse>(failure),
                _ => Observable.Empty<TResponse>(),
            });
    }

    // The J1587 node listing of a connect: one engine node (MID 128).
    private static object? Nodes(object request)
        => request is Tea2NodeRequest
            ? new Tea2NodeResponse { Progress = 100, Nodes = [new Tea2Node { Mid = 128, Id = new Tea2NodeId { Mid = 128 } }] }
            : null;

    /// <summary>A wrapper domain object (adapter, connection) whose calls succeed: interfaces are answered with another such object.</summary>
    public class Device : DispatchProxy
    {
        /// <summary>
        /// Answers by return type alone. Booleans are true and strings are the method name. A plain
        /// Task is already complete, adapter settings are Vocom2 RP1210 client settings, and other
        /// interfaces get a new Device. Value types are their default, and everything else is null
        /// (void, classes, Task&lt;T&gt;, IDisposable).
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            var type = method!.ReturnType;
            if (type == typeof(bool)) return true;
            if (type == typeof(string)) return method.Name;
            if (type == typeof(Task)) return Task.CompletedTask;
            if (type == typeof(IAdapterSettings)) return new Vocom2Rp1210ClientAdapterSettings();
            // IDisposable is left out, so such calls return null rather than another proxy.
            if (type.IsInterface && type != typeof(IDisposable)) return Create(type);
            // void is a value type too, but Activator can't create it, hence the explicit check.
            return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Looks up the generic DispatchProxy.Create overload with two type parameters and no
        /// arguments, and closes it over the given type and Device.
        /// </summary>
        public static object Create(Type type)
            => typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create), 2, Type.EmptyTypes)!
                .MakeGenericMethod(type, typeof(Device)).Invoke(null, null)!;
    }

    private static ServiceProvider Provider(IApciPlusService stack, DirectoryInfo work)
    {
        var services = ConnectJobTests.Services(stack, work);
        // With the factory a Device proxy, every adapter and connection it hands out is a Device,
        // so every call on them succeeds.
        services.Replace(ServiceDescriptor.Singleton(typeof(IWindowsDomainFactory), Device.Create(typeof(IWindowsDomainFactory))));
        return services.BuildServiceProvider();
    }

    // Connects the Vocom2 adapter over J1587 through the program's actors and hands the connection to
    // the job. The probe gets the connect's replies.
    private void Run(Func<object, object?> answer, TestProbe probe, Action<IProductConnectionService> job)
    {
        var work = Directory.CreateTempSubdirectory("actormodel-");
        try
        {
            // Declared in this order, the connection is disposed before the provider, and both
            // only after the job returns.
            using var provider = Provider(new Stack(answer), work);
            using var connection = provider.GetRequiredService<IProductConnectionServiceFactory>().Create();
            // One Vocom2 Tough adapter on loopback without authentication, one J1587 bus, and no
            // internet.
            var command = new ConnectCommand(
                [new Vocom2Adapter { Type = Vocom2Type.Tough, IpAddress = "127.0.0.1", AuthenticationMethod = AuthenticationMethod.None }],
                null!,
                [new J1587ConnectionInformation()],
                internetConnectivity: InternetConnectivityType.Offline);
            // The subscription is made before the job runs, so the connect's replies reach the
            // probe while the job waits on it.
            connection.Connect(command).Subscribe(ConnectJobTests.To<IConnectResult>(probe));
            job(connection);
        }
        finally
        {
            work.Delete(recursive: true);
        }
    }

    // Runs the job once the connect has completed.
    private void RunConnected(Func<object, object?> answer, Action<IProductConnectionService> job)
    {
        var connect = CreateTestProbe();
        Run(answer, connect, connection =>
        {
            // Progress results are skipped, and the first non-result must be Completed; a failed
            // connect would put its exception here instead.
            Assert.Equal(Completed, connect.FishForMessage(message => message is not IConnectResult, Wait));
            job(connection);
        });
    }

    // The node listing answers the connect's listing, then the given answer for every later one.
    private static Func<object, object?> NodesThen(object? later)
    {
        // One counter per delegate, raised with Interlocked since the stack may be called from
        // several threads. The first node listing gets Nodes, every later one gets later, and
        // other requests get null, which is an empty stream.
        var listings = 0;
        return request => request is Tea2NodeRequest ? (Interlocked.Increment(ref listings) == 1 ? Nodes(request) : later) : null;
    }

    [Fact]
    public void Connect_ReportsProgress_ThenCompletes()
    {
        var probe = CreateTestProbe();
        Run(Nodes, probe, _ =>
        {
            // At least one progress result must come before the completion.
            probe.ExpectMsg<IConnectResult>(Wait);
            Assert.Equal(Completed, probe.FishForMessage(message => message is not IConnectResult, Wait));
        });
    }

    [Fact]
    public void ListNodes_ReportsProgress_ThenTheNode_ThenCompletes()
    {
        RunConnected(Nodes, connection =>
        {
            var probe = CreateTestProbe();
            connection.ListNodes(new ListNodesCommand(null!, forcePhysicalReadout: true)).Subscribe(ConnectJobTests.To<IListNodesResult>(probe));

            // The first result carries no node; results are then skipped until one with a node,
            // which must be the J1587 engine node.
            Assert.Null(probe.ExpectMsg<IListNodesResult>(Wait).Node);
            var node = probe.FishForMessage(message => message is not IListNodesResult { Node: null }, Wait);
            Assert.IsAssignableFrom<IJ1587Node>(((IListNodesResult)node).Node);
            Assert.Equal(Completed, probe.FishForMessage(message => message is not IListNodesResult, Wait));
        });
    }

    // The node's actor cannot stop while its routine is in the stack, so a physical listing
    // re-reads the node while the actor it stopped still holds the node's name.
    [Fact]
    public void ListNodes_WhileARoutineRunsOnTheNode_ReportsTheNode()
    {
        // started is set once the routine request is inside the stack, and release holds that call
        // until the test lets it go.
        using var started = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        Func<object, object?> answer = request =>
        {
            // Everything but the routine request is answered as the node listing.
            if (request is not Tea2OnVehicleTestRequest) return Nodes(request);
            started.Set();
            // Blocks the thread that serves the routine request, for at most Wait, so the routine
            // stays in the stack during the listing.
            release.Wait(Wait);
            // Once released, the routine's stream is empty and completes.
            return null;
        };
        RunConnected(answer, connection =>
        {
            try
            {
                // The error handler is empty, so however the routine ends, it can't fail the test.
                connection.ExecuteRoutine(new ExecuteRoutineCommand("tester", "R1", PcmdType.ExecuteTest, new Mid { Value = 128 }, null, false, CancellationToken.None)).Subscribe(_ => { }, _ => { });
                // The listing starts only once the routine is known to be in the stack.
                Assert.True(started.Wait(Wait));
                var probe = CreateTestProbe();
                connection.ListNodes(new ListNodesCommand(null!, forcePhysicalReadout: true)).Subscribe(ConnectJobTests.To<IListNodesResult>(probe));

                var node = probe.FishForMessage(message => message is not IListNodesResult { Node: null }, Wait);
                Assert.IsAssignableFrom<IJ1587Node>(((IListNodesResult)node).Node);
            }
            finally
            {
                // Released in a finally, so the blocked stack call ends even when an assertion
                // fails, before Run disposes the connection and provider.
                release.Set();
            }
        });
    }

    [Fact]
    public void ListNodes_WhenTheStackFails_FailsWithTheStacksError()
    {
        // Assert.Same below requires this very exception object to reach the subscriber.
        var stackError = new ApciPlusWrapperException("no answer from the bus");
        RunConnected(NodesThen(stackError), connection =>
        {
            var probe = CreateTestProbe();
            connection.ListNodes(new ListNodesCommand(null!, forcePhysicalReadout: true)).Subscribe(ConnectJobTests.To<IListNodesResult>(probe));

            // The second listing still reports one progress before it fails.
            probe.ExpectMsg<IListNodesResult>(Wait);
            Assert.Same(stackError, probe.FishForMessage(message => message is not IListNodesResult, Wait));
        });
    }

    // The J1587 vehicle fault readout answers with the given answer; the connect's listing gets the node.
    private static Func<object, object?> Faults(object answer)
        => request => request is Tea2VehicleFaultRequest ? answer : Nodes(request);

    [Fact]
    public void ListFaults_ReportsProgress_ThenCompletes()
    {
        // A finished readout with no faults.
        RunConnected(Faults(new Tea2VehicleFaultResponse { Progress = 100, Faults = [] }), connection =>
        {
            var probe = CreateTestProbe();
            connection.ListFaults(new ListFaultsCommand(default(FaultStatusFilter), false, false)).Subscribe(ConnectJobTests.To<IFaultResult>(probe));

            probe.ExpectMsg<IFaultResult>(Wait);
            Assert.Equal(Completed, probe.FishForMessage(message => message is not IFaultResult, Wait));
        });
    }

    [Fact]
    public void ListFaults_WhenTheStackFails_FailsWithTheStacksError()
    {
        var stackError = new ApciPlusWrapperException("no answer from the bus");
        // The fault request's answer is the exception, so its stream fails with it, while the
        // connect's listing still gets the node.
        RunConnected(Faults(stackError), connection =>
        {
            var probe = CreateTestProbe();
            connection.ListFaults(new ListFaultsCommand(default(FaultStatusFilter), false, false)).Subscribe(ConnectJobTests.To<IFaultResult>(probe));

            probe.ExpectMsg<IFaultResult>(Wait);
            Assert.Same(stackError, probe.FishForMessage(message => message is not IFaultResult, Wait));
        });
    }
}

using System.Reactive;
using System.Reactive.Linq;
using Akka.Actor;
using Akka.TestKit;
using Akka.TestKit.Xunit2;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.AdapterAggregate;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Xunit;

namespace Tests.ActorModel;

/// <summary>
/// The connect job through the actors that the program's actor system creates (Akka.DependencyInjection
/// over the program's registrations), with only the wrapper's service replaced at its interface. Every
/// reply reaches the caller's observer, which hands it to a TestKit probe.
/// </summary>
public class ConnectJobTests : TestKit
{
    /// <summary>
    /// This is the bound for each expected reply. A reply that arrives later fails the test.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
    /// <summary>
    /// Sent to the probe on completion, so completion can be told apart from a result or an error.
    /// </summary>
    internal const string Completed = "completed";

    /// <summary>The wrapper's service: each request's stream fails with the given stack error, or never answers.</summary>
    private sealed class Stack(Exception? failure) : IApciPlusService
    {
        /// <summary>
        /// Observable.Never keeps the connect running with no end, which the tests that interrupt a
        /// connect depend on.
        /// </summary>
        public Task<IObservable<TResponse>> HandleAsync<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default)
            where TResponse : IResponse
            => Task.FromResult(failure is null ? Observable.Never<TResponse>() : Observable.Throw<TResponse>(failure));
    }

    // The services as the program's Windows entry point registers them (without the facade and the
    // adapter locator, which no actor reaches), offline, logging to files in the work folder as the
    // program does (the actors' log service needs the file logger).
    private static ServiceProvider Provider(IApciPlusService stack, DirectoryInfo work)
        => Services(stack, work).BuildServiceProvider();

    /// <summary>
    /// This is internal so that other classes in this test assembly can reuse the same
    /// registrations.
    /// </summary>
    internal static ServiceCollection Services(IApciPlusService stack, DirectoryInfo work)
    {
        var logOptions = new LogOptions();
        logOptions.File.Directory = work;
        logOptions.Console.IsEnabled = false;
        var downloadOptions = new DownloadOptions
        {
            FidoServerUrl = "http://localhost",
            StorageDirectory = work,
            CacheBaseDirectory = work,
            ConceptsDirectory = work,
            ConceptsSchemaVersion = "1",
        };

        var services = new ServiceCollection();
        services.AddSingleton(new BackendOptions { ApiEndpointUrl = "http://localhost" })
            .AddSingleton(downloadOptions)
            .AddSingleton(logOptions)
            .AddSingleton(logOptions.File)
            .AddElvaRoSharedKernel()
            .AddProdComOnlineTypes()
            .AddProdComCore()
            .AddProdComCoreActorModelWindows()
            .AddProdComLog(logOptions)!
            .AddProdComInfrastructure()
            .ConfigureApciPlusLogging(logOptions.ConvertLogOptions())!
            .AddApciPlusWrapperWindows();
        // Replace runs after the full wiring so the test's stack takes the place of the wrapper's
        // registration. Had it been added earlier, the later registration would win. Because stack
        // is typed as IApciPlusService, the descriptor is keyed by the interface and not by the
        // Stack class.
        services.Replace(ServiceDescriptor.Singleton(stack));
        return services;
    }

    internal static IObserver<T> To<T>(TestProbe probe)
        => Observer.Create<T>(value => probe.Ref.Tell(value!), error => probe.Ref.Tell(error), () => probe.Ref.Tell(Completed));

    // A Vocom2 adapter with no connection information, so the connect starts by detecting the
    // vehicle's architecture through the wrapper.
    private static IConnectCommand ConnectCommand()
        => new ConnectCommand(
            [new Vocom2Adapter { Type = Vocom2Type.Tough, IpAddress = "127.0.0.1", AuthenticationMethod = AuthenticationMethod.None }],
            null!,
            internetConnectivity: InternetConnectivityType.Offline);

    /// <summary>
    /// Each run gets its own temporary folder for logs and downloads.
    /// </summary>
    private void Run(Exception? failure, Action<IProductConnectionService> job)
    {
        var work = Directory.CreateTempSubdirectory("actormodel-");
        try
        {
            // The provider and the connection are disposed at the end of the try block, before the
            // finally block runs, so the log files are closed when the folder is deleted.
            using var provider = Provider(new Stack(failure), work);
            using var connection = provider.GetRequiredService<IProductConnectionServiceFactory>().Create();
            job(connection);
        }
        finally
        {
            // This runs even when the job throws, so no temporary folder is left behind.
            work.Delete(recursive: true);
        }
    }

    [Fact]
    public void Connect_ReportsProgress_ThenFailsWithTheStacksError()
    {
        var stackError = new ApciPlusWrapperException("no answer from the adapter");
        Run(stackError, connection =>
        {
            var probe = CreateTestProbe();
            connection.Connect(ConnectCommand()).Subscribe(To<IConnectResult>(probe));

            // The first reply is a progress result. More progress can follow before the error, so
            // FishForMessage skips any further results.
            probe.ExpectMsg<IConnectResult>(Wait);
            var error = probe.FishForMessage(message => message is not IConnectResult, Wait);
            // The stack's exception must arrive as the very same instance, not wrapped or copied.
            Assert.Same(stackError, error);
        });
    }

    [Fact]
    public void JobSentWhileConnecting_FailsWithConnectionOnGoing_AndTheConnectGoesOn()
    {
        Run(null, connection =>
        {
            var connect = CreateTestProbe();
            var listFaults = CreateTestProbe();
            connection.Connect(ConnectCommand()).Subscribe(To<IConnectResult>(connect));
            // Waiting for the first progress reply makes sure the connect is running before the
            // second job is sent.
            connect.ExpectMsg<IConnectResult>(Wait);

            connection.ListFaults(new ListFaultsCommand(default(FaultStatusFilter), false, false))
                .Subscribe(To<IFaultResult>(listFaults));

            listFaults.ExpectMsg<ConnectionOnGoingException>(Wait);
            // The refused job does not abort the connect attempt.
            Assert.All(connect.ReceiveWhile(TimeSpan.FromSeconds(1), message => message), reply => Assert.IsAssignableFrom<IConnectResult>(reply));
        });
    }

    [Fact]
    public void DisconnectWhileConnecting_FailsTheConnectWithDisconnectionOnGoing_AndCompletesTheDisconnect()
    {
        Run(null, connection =>
        {
            var connect = CreateTestProbe();
            var disconnect = CreateTestProbe();
            connection.Connect(ConnectCommand()).Subscribe(To<IConnectResult>(connect));
            connect.ExpectMsg<IConnectResult>(Wait);

            connection.Disconnect(new DisconnectCommand()).Subscribe(To<IDisconnectResult>(disconnect));

            Assert.IsType<DisconnectionOnGoingException>(connect.FishForMessage(message => message is not IConnectResult, Wait));
            // The first message must be the completion marker, so a disconnect sends no result
            // before completing.
            Assert.Equal(Completed, disconnect.ExpectMsg<string>(Wait));
        });
    }

    [Fact]
    public void DisposingTheConnection_FailsTheRunningJobWithDisconnectionOnGoing()
    {
        Run(null, connection =>
        {
            var connect = CreateTestProbe();
            connection.Connect(ConnectCommand()).Subscribe(To<IConnectResult>(connect));
            connect.ExpectMsg<IConnectResult>(Wait);

            // Run's using disposes the connection again afterwards, so a second Dispose must not
            // throw.
            connection.Dispose();

            Assert.IsType<DisconnectionOnGoingException>(connect.FishForMessage(message => message is not IConnectResult, Wait));
        });
    }
}

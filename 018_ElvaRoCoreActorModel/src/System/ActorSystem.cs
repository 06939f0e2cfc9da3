/*
 * Wraps an Akka.NET actor system that is built from inline HOCON and linked to the host's service
 * provider, so actors get their constructor arguments by injection. The constructor builds the
 * system once, CreateActor spawns top-level actors with generated names, and Dispose shuts the
 * system down and disposes it.
 */
using Akka.Actor;
using Akka.Actor.Setup;
using Akka.Configuration;
using Akka.DependencyInjection;
using ElvaRo.Core.ActorModel.Interfaces;
using ActorSystemBase = Akka.Actor.ActorSystem;

namespace ElvaRo.Core.ActorModel.Services;

internal class ActorSystem : IActorSystem, IDisposable
{
    private readonly ActorSystemBase actorSystem;
    private bool isDisposed;

    /// <summary>
    /// Akka log events go to LoggingActor, which is named here by its assembly-qualified type
    /// string and resolved at startup.
    /// </summary>
    private const string Hocon = $$"""
        akka {
        	# Options: OFF, ERROR, WARNING, INFO, DEBUG
            loglevel = INFO
            log-config-on-start = off
            log-dead-letters = 10
            logger-async-start = false
            loggers=[
                "ElvaRo.Core.ActorModel.Actors.Logging.LoggingActor, ElvaRo.Core.ActorModel"
            ]
            actor.debug.unhandled = on
            actor {
                debug {
                    receive = on      # log any received message
                    autoreceive = on  # log automatically received messages, e.g. PoisonPill
                    lifecycle = on    # log actor lifecycle changes
                    event-stream = on # log subscription changes for Akka.NET event stream
                    unhandled = on    # log unhandled messages sent to actors
                }
            }
        }
        """;

    public ActorSystem(IServiceProvider serviceProvider)
    {
        ArgumentNullException.ThrowIfNull(serviceProvider);

        var config = ConfigurationFactory.ParseString(Hocon);
        var bootstrapSetup = BootstrapSetup.Create().WithConfig(config);
        // Joining this setup to the bootstrap setup is what lets
        // DependencyResolver.For(actorSystem) in CreateActor resolve actor constructor arguments
        // from serviceProvider.
        var diSetup = DependencyResolverSetup.Create(serviceProvider);
        var actorSystemSetup = bootstrapSetup.And(diSetup);
        var actorSystem = ActorSystemBase.Create(Environment.MachineName.CleanUpAsActorSystemName(), actorSystemSetup);
        this.actorSystem = actorSystem;
    }

    public IActorRef CreateActor<TActor>()
        where TActor : ActorBase, IActor
    {
        var actorName = ActorNamingHelper.GetActorName<TActor>();
        var index = ActorNamingHelper.GetNextIndex<TActor>();
        // The counter is static per actor type and shared with the context extensions, so an
        // OrderActor type yields Order_1, then Order_2, across all instances.
        var fullName = $"{actorName}_{index}";

        var props = DependencyResolver.For(actorSystem).Props<TActor>();
        return actorSystem.ActorOf(props, fullName);
    }

    public void Dispose()
    {
        if (isDisposed)
        {
            return;
        }

        // The flag is set before shutdown starts, so a second Dispose call returns at once even if
        // the first one threw.
        isDisposed = true;
        try
        {
            // Wait(TimeSpan) returns false on timeout instead of throwing, so a slow shutdown
            // still reaches the finally block. There are two waits, so Dispose can block for about
            // 20 seconds.
            CoordinatedShutdown.Get(actorSystem)
                .Run(CoordinatedShutdown.ClrExitReason.Instance)
                    .Wait(ShutdownTimeout);

            actorSystem.WhenTerminated.Wait(ShutdownTimeout);
        }
        finally
        {
            actorSystem.Dispose();
        }
    }

    private static readonly TimeSpan ShutdownTimeout = TimeSpan.FromSeconds(10);
}

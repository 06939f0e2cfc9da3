using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Services;
using ElvaRo.Core.ActorModel.Services.Concept;
using ElvaRo.Core.ActorModel.Services.KeyCalculation;
using ElvaRo.Core.ActorModel.Services.Metadata;
using ElvaRo.Core.Interfaces;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Registers the actor model: the actor system, whose dependency resolver creates every actor with
/// the services below, and the services the actors and the connection service use.
/// </summary>
internal static class ServiceCollectionExtensions
{
    [return: NotNullIfNotNull(nameof(self))]
    internal static IServiceCollection? AddProdComCoreActorModel(this IServiceCollection? self)
        => self?
            .AddSingleton<IActorSystem, ActorSystem>()
            .AddSingleton<IMapperService, MapperService>()
            // Each connection service starts its own ProdCom actor, so the factory hands out a new
            // one per call.
            .AddTransient<IProductConnectionService, ProductConnectionService>()
            .AddSingleton<IProductConnectionServiceFactory, ProductConnectionServiceFactory>()
            // The factories pick among all registered implementations by their attribute.
            .AddSingleton<IConceptService, OnlineConceptService>()
            .AddSingleton<IConceptService, OfflineConceptService>()
            .AddSingleton<IConceptServiceFactory, ConceptServiceFactory>()
            .AddSingleton<IMetadataService, OnlineMetadataService>()
            .AddSingleton<IMetadataService, OfflineMetadataService>()
            .AddSingleton<IMetadataServiceFactory, MetadataServiceFactory>()
            // A key calculator is initialized for one name, so each resolve gives a new one for
            // the factory to cache.
            .AddTransient<IKeyCalculatorService, OnlineKeyCalculatorService>()
            .AddTransient<IKeyCalculatorService, CachedKeyCalculatorService>()
            .AddSingleton<IKeyCalculatorServiceFactory, KeyCalculatorServiceFactory>()
            .AddSingleton<IKeyCalculator, ProxyKeyCalculator>()
            .AddSingleton<IAuthService, Vocom2SslUnlockAuthServiceAdapter>()
            // Holds the freeze frame values of one reading, so each actor gets its own.
            .AddTransient<IFreezeFrameService, FreezeFrameService>();
}

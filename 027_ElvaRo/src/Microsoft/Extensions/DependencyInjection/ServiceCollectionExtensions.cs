/*
 * Registers the wrapper's Windows services in the container, after the APCI library's own
 * registrations. Every service added here directly is a singleton, so each resolves to one shared
 * instance for the container's lifetime. The domain factory is exposed under two interfaces that
 * share that instance.
 */
using AutoMapper;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.GenericRp1210;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Services;
using Torronix.ApciPlus.DependencyInjection;
using ElvaRo.ApciPlus.Domain.GenericRp1210;
using ElvaRo.ApciPlus.Domain.Containers;
using ElvaRo.ApciPlus.Domain.DataSources;
using ElvaRo.ApciPlus.Domain.DataSources.Embedded;
using ElvaRo.ApciPlus.Domain.DataSources.Odx;
using ElvaRo.ApciPlus.Domain.DataSources.Online;
using Domain = ElvaRo.ApciPlus.Interfaces;
using RP1210A = ElvaRo.ApciPlusWrapper.Domain.GenericRP1210AAdapterSettings;
using RP1210B = ElvaRo.ApciPlusWrapper.Domain.GenericRP1210BAdapterSettings;

namespace Microsoft.Extensions.DependencyInjection;

internal static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers services on Windows platform.
    /// </summary>
    /// <param name="services">IServiceCollection.</param>
    internal static IServiceCollection AddApciPlusWrapperWindows(this IServiceCollection services)
    {
        services.AddApciPlus();

        // Both settings classes are registered under their own concrete types, so every consumer
        // of one shares and sees the same mutable settings object.
        services.AddSingleton<RP1210A, RP1210A>();
        services.AddSingleton<RP1210B, RP1210B>();

        services.AddSingleton<IMapperService, WindowsMapperService>();
        services.AddSingleton<IApciPlusService, ApciPlusService>();
        services.AddSingleton<IConnectorService, ConnectorService>();
        services.AddSingleton<ITea2PlusExtendedSessionService, Tea2PlusExtendedSessionService>();
        services.AddSingleton<IDataSourceFactory, DataSourceFactory>();
        // The factory's proxies query every registered IElvaRoDataSource whose attribute matches,
        // and rename them: one shared instance per source.
        services.AddSingleton<Domain.IProdComDataSourceFactory, ProdComDataSourceFactory>();
        // Three implementations of one interface: resolving the enumerable yields all three, while
        // resolving a single instance yields the last one registered.
        services.AddSingleton<Domain.IElvaRoDataSource, EmbeddedDataSource>();
        services.AddSingleton<Domain.IElvaRoDataSource, OdxDataSource>();
        services.AddSingleton<Domain.IElvaRoDataSource, OnlineDataSource>();
        services.AddSingleton<Domain.IResourceService, ElvaRo.ApciPlus.Services.ResourceService>();
        // This is the library-side mapper interface, distinct from the wrapper's IMapperService
        // registered above.
        services.AddSingleton<Domain.IMapperService, ElvaRo.ApciPlus.Services.MapperService>();
        services.AddSingleton<Domain.IKeyCalculator, KeyCalculator>();
        services.AddSingleton<IDataSourceContainerCache, DataSourceContainerCache>();

        services.AddSingleton<IWindowsDomainFactory, WindowsDomainFactory>();
        // Forwards IDomainFactory to the IWindowsDomainFactory singleton, so both resolve to the
        // same object rather than two factories.
        services.AddSingleton<IDomainFactory>(sp => sp.GetService<IWindowsDomainFactory>());

        // MediatR
        services.AddMediatR(options =>
        {
            // Handlers are discovered in the assembly that contains IApciPlusService.
            options.RegisterServicesFromAssembly(typeof(IApciPlusService).Assembly);
        });

        return services;
    }
}

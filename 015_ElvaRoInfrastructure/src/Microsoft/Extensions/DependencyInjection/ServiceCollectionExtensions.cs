/*
 * Registers the infrastructure services with the dependency injection container, pairing each
 * interface with its implementation in one fluent chain. It returns the same collection so callers
 * can keep chaining. Every registration is a singleton, so the container builds each
 * implementation once, on first resolution, and shares it for the container's lifetime.
 * Constructor dependencies among these services are resolved from the same container at that
 * point, so the order of this listing does not affect which instances are built.
 */
using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.Interfaces;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Infrastructure.Interfaces.Fido;
using ElvaRo.Infrastructure.Repositories;
using ElvaRo.Infrastructure.Services;
using ElvaRo.Infrastructure.Services.Fido;
using ElvaRo.Infrastructure.Services.Logging;

namespace Microsoft.Extensions.DependencyInjection;

internal static class ServiceCollectionExtensions {


    // https://stackoverflow.com/questions/78541783/nullableattribute-and-notnullifnotnull-dont-work-in-reflection-and-asinvokedwit 
    [return: NotNullIfNotNull(nameof(self))]
    internal static IServiceCollection AddProdComInfrastructure(this IServiceCollection self)
    {
        // The null-conditional makes a null collection return null without registering anything,
        // as the NotNullIfNotNull attribute tells callers. Each AddSingleton returns the
        // collection, which lets the calls chain. Registering one of these interfaces again
        // elsewhere would add a second descriptor, and resolving a single instance would then pick
        // the last one.
        return self?
            .AddSingleton<IHttpService, HttpService>()
            .AddSingleton<IBackendHttpService, BackendHttpService>()
            // SOVD HTTP Service - Service-Oriented Vehicle Diagnostics over HTTP
            .AddSingleton<ISovdHttpService, SovdHttpService>()
            // FIDO Strategies
            .AddSingleton<ISoapDownloadStrategy, SoapFidoDownloadStrategy>()
            .AddSingleton<ICachedMapDownloadStrategy, CachedMapDownloadStrategy>()
            .AddSingleton<ICachedNonMapDownloadStrategy, CachedNonMapDownloadStrategy>()
            .AddSingleton<IRestDownloadStrategy, RestFileDistDownloadStrategy>()
            .AddSingleton<IUrlDownloadStrategy, UrlDownloadStrategy>()
            .AddSingleton<IDownloadStrategyFactory, DownloadStrategyFactory>()
            .AddSingleton<IFidoService, FidoService>()
            .AddSingleton<ICrc32Service, Crc32Service>()
            .AddSingleton<IPackageManagerService, PackageManagerService>()
            .AddSingleton<IPlatformKeyProvider, PlatformKeyProvider>()
            .AddSingleton<IOffiserService, OffiserService>()
            .AddSingleton< IOfflinePreparerService, OfflinePreparerService>()
            .AddSingleton<IMapperService, MapperService>()
            .AddSingleton<IEdgeServiceFactory, EdgeServiceFactory>()
            .AddSingleton<IDeviceManagerService, DeviceManagerService>()
            .AddSingleton<IProdComOnlineService, ProdComOnlineService>()
            .AddSingleton<IHeaderRepository, HeaderRepository>()
            .AddSingleton<IUserService, UserService>()
            .AddSingleton<ILogService, LogService>()
            .AddSingleton<IDorderaLoggerWrapper, DorderaLoggerWrapper>()
            .AddSingleton<ILogStorageService, LogStorageService>()
            .AddSingleton<Sovd.Types.Interfaces.ISovdService, SovdService>()
            .AddSingleton<Sovd.Types.Interfaces.ISovdCertificateOperationsService, SovdCertificateOperationsService>();
      
    }
}

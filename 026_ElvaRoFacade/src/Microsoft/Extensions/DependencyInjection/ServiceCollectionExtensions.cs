/*
 * Registers the facade services with the dependency injection container as singletons, so one
 * instance serves every consumer.
 */
namespace Microsoft.Extensions.DependencyInjection;

using System.Diagnostics.CodeAnalysis;
using Dordera.ProdCom.Types.Services.DeviceManager;
using Dordera.ProdCom.Types.Services.DiskManager;
using Dordera.ProdCom.Types.Services.Fido;
using Dordera.ProdCom.Types.Services.PackageManager;
using Dordera.ProdCom.Types.Services.ProductService;
using ElvaRo.Facade;
using ElvaRo.Facade.Interfaces;
using ElvaRo.Facade.Services;

internal static class ServiceCollectionExtensions
{
    /// <summary>
    /// A null collection returns null with nothing registered; the attribute tells the compiler the
    /// result is non-null whenever self is non-null.
    /// </summary>
    [return: NotNullIfNotNull(nameof(self))]
    public static IServiceCollection? AddProdComFacade(this IServiceCollection? self) 
        => self?
            .AddSingleton<IProductService, ProdComService>()
            .AddSingleton<IFidoService, FidoService>()
            .AddSingleton<IPackageManagerService, PackageManagerService>()
            .AddSingleton<IMapperService, MapperService>()
            .AddSingleton<IDeviceManagerService, DeviceManagerService>();
}

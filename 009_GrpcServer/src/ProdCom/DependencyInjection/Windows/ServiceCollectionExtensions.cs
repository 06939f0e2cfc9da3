using Dordera.ProdCom.Types.Services.DiskManager;
using ElvaRo.Core.Domain;
using ElvaRo.Facade;
using Microsoft.Extensions.DependencyInjection;

namespace ProdCom.DependencyInjection.Windows;

/// <summary>
/// The one public registration entry point of the Windows program: it calls each part's own
/// Add... extension (most of them internal to their part, which lets this assembly see them) and
/// registers the options that the infrastructure reads.
/// </summary>
public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddProdComWindows(
        this IServiceCollection self,
        BackendOptions backendOptions,
        DownloadOptions downloadOptions,
        LogOptions logOptions)
    {
        ArgumentNullException.ThrowIfNull(self);
        ArgumentNullException.ThrowIfNull(backendOptions);
        ArgumentNullException.ThrowIfNull(downloadOptions);
        ArgumentNullException.ThrowIfNull(logOptions);

        self.AddSingleton(backendOptions)
            .AddSingleton(downloadOptions)
            .AddSingleton(logOptions)
            .AddSingleton(logOptions.File)
            // The parameter jobs read and write by identifier unless told otherwise.
            .AddSingleton(new InternalOptions { PreferredAccessType = ParameterAccessType.DidParameter })
            .AddElvaRoSharedKernel()
            .AddProdComOnlineTypes()
            .AddProdComCore()
            .AddProdComCoreActorModelWindows()
            .AddProdComLog(logOptions)!
            .AddProdComInfrastructure()
            .ConfigureApciPlusLogging(logOptions.ConvertLogOptions())!
            // AddApciPlusWrapperWindows registers the diagnostic stack (AddApciPlus) itself.
            .AddApciPlusWrapperWindows()
            .AddAdapterLocateWindows()!
            .AddProdComFacade()!
            // AddProdComFacade leaves IDiskManagerService out; the facade's DiskManagerService is
            // the one class that implements it.
            .AddSingleton<IDiskManagerService, DiskManagerService>();

        return self;
    }

    /// <summary>
    /// Initializes the parts that need the built provider (the diagnostic stack under the wrapper).
    /// </summary>
    public static IServiceProvider InitializeProdComWindows(this IServiceProvider self)
    {
        ArgumentNullException.ThrowIfNull(self);

        self.InitializeApciPlusWrapperWindows();

        return self;
    }
}

using AdapterLocate.Commons.Interfaces;
using AdapterLocate.Windows.Interfaces;
using AdapterLocate.Windows.Services;
using Dordera.ProdCom.Types.Services.AdapterLocate;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Registers the adapter locate service and the locators it joins as singletons. The TGW and SOVD
/// locators take the Serilog logger registered under the key "prodCom".
/// </summary>
public static class AdapterLocateWindowsServiceCollectionExtensions
{
    public static IServiceCollection? AddAdapterLocateWindows(this IServiceCollection? self)
    {
        // A null collection passes through as null, as in AddAdapterLocateCommnons.
        if (self.AddAdapterLocateCommnons() is null)
        {
            return null;
        }

        self!.AddSingleton<IFileService, FileService>()
            .AddSingleton<IRp1210FileReader, Rp1210FileReader>()
            .AddSingleton<IRp1210ServiceFactory, Rp1210ServiceFactory>()
            .AddSingleton<IRp1210Observable, Rp1210Observable>()
            .AddSingleton<IRp1210Locate, Rp1210Locate>()
            .AddSingleton<IVocomLocateProxy, VocomLocateProxy>()
            .AddSingleton<IVocomLocateObservable, VocomLocateObservable>()
            .AddSingleton<IVocomLocate, VocomLocate>()
            .AddSingleton<ITgwLocate, TgwLocate>()
            .AddSingleton<ISovdLocate, SovdLocate>()
            .AddSingleton<IAdapterLocate, AdapterLocateService>();

        return self;
    }
}

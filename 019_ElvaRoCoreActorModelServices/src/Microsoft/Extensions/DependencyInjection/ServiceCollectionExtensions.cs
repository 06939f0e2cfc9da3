using System.Diagnostics.CodeAnalysis;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Services;
using ElvaRo.Core.ActorModel.Services.KeyCalculation;
using ElvaRo.Core.Interfaces;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Registers the actor model for the Windows program: the actor model's own services, with the
/// Windows mapper (whose profile builds the wrapper's Windows adapters) in place of the plain one,
/// and the Windows key calculator beside the others that the key calculator factory picks among.
/// </summary>
internal static class ServiceCollectionExtensions
{
    [return: NotNullIfNotNull(nameof(self))]
    internal static IServiceCollection? AddProdComCoreActorModelWindows(this IServiceCollection? self)
    {
        if (self is null) return null;

        self.AddProdComCoreActorModel()
            .Replace(ServiceDescriptor.Singleton<IMapperService, WindowsMapperService>());

        return self
            .AddSingleton<IWin32Api, Win32Api>()
            .AddTransient<IKeyCalculatorService, WindowsCachedKeyCalculatorService>();
    }
}

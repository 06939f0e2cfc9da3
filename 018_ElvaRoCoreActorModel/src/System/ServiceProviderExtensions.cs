/*
 * Builds a lookup of registered TService implementations keyed by the InternetConnectivity value
 * on each one's InternetConnectivityAttribute. Null services and services without the attribute
 * are dropped.
 */
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.Core.ActorModel.Services;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Reflection;

namespace System;

public static class ServiceProviderExtensions
{
    public static IReadOnlyDictionary<InternetConnectivityType, TService> GetServicesByInternetConnectivity<TService>(
        this IServiceProvider self)
    {
        return self.GetServices<TService>()
            .Select(service => new
            {
                Service = service,
                Attribute = service?.GetType().GetCustomAttribute<InternetConnectivityAttribute>()
            })
            .Where(x => x.Attribute is not null)
            .ToDictionary(
                x => x.Attribute.InternetConnectivity,
                x => x.Service);
    }
}

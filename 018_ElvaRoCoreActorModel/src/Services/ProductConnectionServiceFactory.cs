/*
 * Gives out a product connection service on demand by resolving it from the dependency-injection
 * container held since construction.
 */
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.Core.Interfaces;
using System;

namespace ElvaRo.Core.ActorModel.Services
{
    internal class ProductConnectionServiceFactory : IProductConnectionServiceFactory
    {
        private readonly IServiceProvider serviceProvider;

        public ProductConnectionServiceFactory(IServiceProvider serviceProvider)
        {
            ArgumentNullException.ThrowIfNull(serviceProvider, nameof(serviceProvider));
            this.serviceProvider = serviceProvider;
        }

        public IProductConnectionService Create()
        {
            // Each call resolves again; whether the caller gets a new or shared instance depends
            // on the registered lifetime. GetService returns null when nothing is registered.
            return serviceProvider.GetService<IProductConnectionService>();
        }
    }
}

/*
 * Picks the metadata service for a given internet connectivity. All registered implementations are
 * resolved once, in the constructor, into a read-only lookup, and each later request is answered
 * from that lookup.
 */
using ElvaRo.Core.Interfaces;
using System;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using System.Collections.Generic;

namespace ElvaRo.Core.ActorModel.Services.Metadata
{
    internal class MetadataServiceFactory : IMetadataServiceFactory
    {
        private readonly IReadOnlyDictionary<InternetConnectivityType, IMetadataService> cache;

        public MetadataServiceFactory(IServiceProvider serviceProvider)
        {
            ArgumentNullException.ThrowIfNull(serviceProvider, nameof(serviceProvider));

            cache = serviceProvider.GetServicesByInternetConnectivity<IMetadataService>();
        }

        public IMetadataService CreateMetadataService(InternetConnectivityType internetConnectivity)
        {
            // An unregistered connectivity yields null rather than an exception, so callers must
            // check the result before using it.
            if (!cache.ContainsKey(internetConnectivity))
            {
                return null;
            }

            return cache[internetConnectivity];
        }
    }
}

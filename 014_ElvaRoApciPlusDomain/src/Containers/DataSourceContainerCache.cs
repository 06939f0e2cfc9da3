using ElvaRo.ApciPlus.Interfaces;
using System;
using System.Collections.Concurrent;

namespace ElvaRo.ApciPlus.Domain.Containers;

/// <summary>
/// Represents a thread-safe, Ordinal-case sensitive cache for managing different versions of DataSourceContainer objects.
/// </summary>
/// <remarks>DataSourceContainerCache stores one DataSourceContainer instance per unique identifier. When adding a container using AddOrMerge, the new container's data is merged into the existing cached container for that version, ensuring that all relevant metadata is preserved and updated as needed.</remarks>
public class DataSourceContainerCache : ConcurrentDictionary<string, IDataSourceContainer>, IDataSourceContainerCache
{
    
    /// <summary>
    /// Ordinal comparison makes keys case sensitive, so "v1" and "V1" are cached as separate
    /// versions.
    /// </summary>
    public DataSourceContainerCache() : base(StringComparer.Ordinal) { }

    /// <summary>
    /// Add this container to the cache, but if the container already exist, then the given container will be merged into existing container.
    /// </summary>
    /// <remarks>This method is thread-safe.</remarks>
    /// <param name="key">There can be multiple versions of container in the cache. The key is used to separate them.</param>
    /// <param name="container">The container, will override existing data.</param>
    public void AddOrMerge(string key, IDataSourceContainer container)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(key);
        ArgumentNullException.ThrowIfNull(container);

        // AddOrUpdate may run a factory more than once under contention, so both factories build a
        // new container and never change the cached one in place.
        this.AddOrUpdate(key, addValueFactory: _ =>
        {
            // The given container is copied into a new one, so later changes to the caller's
            // instance do not reach the cache.
            var newContainer = new DataSourceContainer();
            newContainer.Merge(container);
            return newContainer;
            
        }, updateValueFactory: (_, existing) =>
        {
            var updated = new DataSourceContainer();
            // Existing data goes in first without overriding, then the new container is merged
            // with override, so values from the new container win where the two overlap. For
            // example, an existing A=1 and an incoming A=2 leave A=2, while keys found only in the
            // existing container are kept.
            updated.Merge(existing, overrideCurrentData: false);
            updated.Merge(container);
            return updated;
        });
    }
}

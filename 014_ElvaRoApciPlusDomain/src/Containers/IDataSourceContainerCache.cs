/*
 * A string-keyed dictionary of data source containers that also declares AddOrMerge.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Containers
{
    public interface IDataSourceContainerCache : IDictionary<string, IDataSourceContainer>
    {
        void AddOrMerge(string key, IDataSourceContainer container);
    }
}

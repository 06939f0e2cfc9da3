using System;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.DataSources
{
    /// <summary>
    /// Data dource factory implementation for the ProdCom application.
    /// </summary>
    internal class ProdComDataSourceFactory : IProdComDataSourceFactory
    {
        private readonly IServiceProvider serviceProvider;

        public ProdComDataSourceFactory(IServiceProvider serviceProvider)
        {
            // Fails at construction when no provider is given, so every data source this factory
            // creates later always has a service provider to resolve its dependencies from.
            ArgumentNullException.ThrowIfNull(serviceProvider);
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Creates a DataSource instance using information from the input object. 
        /// </summary>
        /// <param name="name">Name of the data source</param>
        /// <param name="dataSourceType">Type of the data source</param>
        /// <returns>Constructed data source</returns>
        public IProdComDataSource CreateDataSource(string name, DataSourceType dataSourceType)
        {
            // A new proxy is built on every call, even for a repeated name; nothing is cached or
            // shared between calls.
            return new Proxy.ProxyDataSource(name, serviceProvider, dataSourceType);
        }
    }
}

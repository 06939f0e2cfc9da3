/*
 * Creates wrapper data sources. It maps the wrapper DataSourceType to the ProdCom enum, asks the
 * ProdCom factory for a source with that name and type, and wraps the result in a DataSource that
 * shares this factory's mapper service. The factory holds no state beyond its two dependencies, so
 * each call yields a new wrapper.
 */
using AutoMapper;
using ElvaRo.ApciPlus.Interfaces;
using ElvaRo.ApciPlusWrapper.Interfaces;
using System;
using IMapperService = ElvaRo.ApciPlusWrapper.Interfaces.IMapperService;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    // CA1063 - justification
    // The following constructor needs mapperService and prodComDataSourceFactory to translate incoming APCI+ data
    // structures to their wrapper domain counterparts
#pragma warning disable CA1063
    internal class DataSourceFactory : IDataSourceFactory
    {
        private readonly IProdComDataSourceFactory prodComDataSourceFactory;
        private readonly IMapperService mapperService;

        /// <summary>
        /// Both dependencies are required; a null throws ArgumentNullException here, not at the
        /// first CreateDataSource call.
        /// </summary>
        public DataSourceFactory(IMapperService mapperService,
            IProdComDataSourceFactory prodComDataSourceFactory)
        {
            ArgumentNullException.ThrowIfNull(mapperService, nameof(mapperService));
            ArgumentNullException.ThrowIfNull(prodComDataSourceFactory, nameof(prodComDataSourceFactory));

            this.mapperService = mapperService;
            this.prodComDataSourceFactory = prodComDataSourceFactory;
        }

        /// <summary>
        /// A null source from the ProdCom factory makes the DataSource constructor throw
        /// ArgumentNullException.
        /// </summary>
        public IDataSource CreateDataSource(string name, DataSourceType dataSourceType)
        {
            ElvaRo.ApciPlus.Interfaces.DataSourceType wrappedDataSourceType = mapperService.Map<ElvaRo.ApciPlus.Interfaces.DataSourceType>(dataSourceType);
            return new DataSource(prodComDataSourceFactory.CreateDataSource(name, wrappedDataSourceType), mapperService);
        }
    }
#pragma warning restore CA1063
}

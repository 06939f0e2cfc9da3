/*
 * Class-level attribute that tags a data source class with an integer order and a DataSourceType,
 * both fixed at construction.
 */
using System;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.DataSources
{
    [AttributeUsage(AttributeTargets.Class)]
    class DataSourceAttribute : Attribute
    {
        public DataSourceAttribute(int order, DataSourceType dataSourceType)
        {
            Order = order;
            DataSourceType = dataSourceType;
        }

        public int Order { get; }
        public DataSourceType DataSourceType { get; }
    }
}

/*
 * Creates a named data source from DataSourceType flags, which may be combined.
 */
namespace ElvaRo.ApciPlus.Interfaces;

public interface IElvaRoDataSourceFactory
{
    IElvaRoDataSource CreateDataSource(string name, DataSourceType dataSourceType);
}

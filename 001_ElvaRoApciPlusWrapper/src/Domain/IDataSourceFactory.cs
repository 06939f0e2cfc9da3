/*
 * Creates a data source from a name and a DataSourceType.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDataSourceFactory
    {
        IDataSource CreateDataSource(string name, DataSourceType dataSourceType);
    }
}
